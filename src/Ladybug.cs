/*
 * Animates a ladybug that idles in place with random turns and can fly to a point or chase a
 * GameObject. A single handle, m_AnimCoroutine, holds whichever loop is running. FlyTo stops it
 * and starts a flight, and each flight ends by restarting the idle loop before invoking its
 * callback. Idle turns use local rotation, while flights turn in world space. Dimming recolours
 * every Anima2D sprite mesh in its children.
 */
using System.Collections;
using System.Collections.Generic;
using Anima2D;
using UnityEngine;

public class Ladybug : MonoBehaviour
{
    public Animator m_Animator;

    private Coroutine m_AnimCoroutine;

    /// <summary>
    /// Degrees per second for idle turns; flights double it to 300.
    /// </summary>
    private const float mRotationSpeed = 150;
    /// <summary>
    /// World units per second while flying.
    /// </summary>
    private const float mFlySpeed = 5;

    // Use this for initialization
    void Start()
    {
        SetRotation(Random.Range(0, 360), true);
        m_AnimCoroutine = StartCoroutine(_PlayIdle());
    }

    /// <summary>
    /// Each cycle has a 60% chance of the Idle1 clip. Otherwise it makes a turn of 20 to 120
    /// degrees either way: the int Range gives -120 to 119, and magnitudes under 20 are redrawn. A
    /// 1-3 second pause follows.
    /// </summary>
    private IEnumerator _PlayIdle()
    {
        while (true)
        {
            if (Random.Range(0, 100) < 60)
            {
                m_Animator.CrossFade("Idle1", 0.1f, 0);
            }
            else
            {
                float curAngle = CurAngle(true);
                float randAngle = Random.Range(-120, 120);
                while (Mathf.Abs(randAngle) < 20)
                {
                    randAngle = Random.Range(-120, 120);
                }
                float toAngle = curAngle + randAngle;

                float speed = toAngle > curAngle ? mRotationSpeed : -mRotationSpeed;

                m_Animator.CrossFade("Rotate", 0.1f, 0);
                while(true)
                {
                    curAngle += Time.deltaTime * speed;
                    SetRotation(curAngle, true);

                    // Stops on the first frame past the target, so the final angle can overshoot
                    // by up to one frame's step.
                    if (speed > 0 && curAngle > toAngle)
                    {
                        break;
                    }
                    else if(speed < 0 && curAngle < toAngle)
                    {
                        break;
                    }
                    yield return null;
                }

                m_Animator.CrossFade("Normal", 0.1f, 0);
            }

            yield return new WaitForSeconds(Random.Range(1f, 3f));
        }
    }

    /// <summary>
    /// Stops the running idle loop or flight before starting a new one, so only one coroutine
    /// drives the transform.
    /// </summary>
    public void FlyTo(Vector3 toWorldPos, System.Action finishAction)
    {
        if (m_AnimCoroutine != null)
        {
            StopCoroutine(m_AnimCoroutine);
            m_AnimCoroutine = null;
        }
        m_AnimCoroutine = StartCoroutine(_FlyTo(toWorldPos, finishAction));
    }

    private IEnumerator _FlyTo(Vector3 toWorldPos, System.Action finishAction)
    {
        Vector3 curWorldPos = transform.position;

        // 朝向目的地转动
        Vector3 dir = toWorldPos - curWorldPos;
        dir.z = 0;
        float curAngle = CurAngle(false);
        // Vector3.Angle is unsigned (0 to 180), and positive z rotation turns up toward -x, so
        // targets to the right are negated. Example: dir (1,1) gives -45.
        float toAngle = Vector3.Angle(Vector3.up, dir);
        if (dir.x > 0)
        {
            toAngle = -toAngle;
        }
        // 取较近的方向
        if (Mathf.Abs(toAngle - curAngle) > Mathf.Abs(toAngle + 360 - curAngle))
        {
            toAngle += 360;
        }
        if (Mathf.Abs(toAngle - curAngle) > Mathf.Abs(toAngle - 360 - curAngle))
        {
            toAngle -= 360;
        }

        float speed = toAngle > curAngle ? mRotationSpeed : -mRotationSpeed;
        speed *= 2;

        Debug.Log("CurAngle=" + curAngle + " | toAngle=" + toAngle);
        m_Animator.CrossFade("Rotate", 0.1f, 0);
        while (true)
        {
            curAngle += Time.deltaTime * speed;
            SetRotation(curAngle, false);
            if (speed > 0 && curAngle > toAngle)
            {
                break;
            }
            else if (speed < 0 && curAngle < toAngle)
            {
                break;
            }
            yield return null;
        }
        // Snaps to the exact target, removing the rotation loop's overshoot.
        SetRotation(toAngle, false);

        m_Animator.CrossFade("Fly", 0.1f, 0);

        Vector3 normalizedDir = dir.normalized;
        float flyDistance = dir.magnitude;
        while (flyDistance > 0.0f)
        {
            float delta = mFlySpeed * Time.deltaTime;
            // The last step is clamped to what remains, and the assignment after the loop places
            // it exactly on toWorldPos.
            delta = Mathf.Min(delta, flyDistance);
            flyDistance -= delta;
            curWorldPos = curWorldPos + normalizedDir * delta;
            transform.position = curWorldPos;
            yield return null;
        }
        transform.position = toWorldPos;

        m_Animator.CrossFade("Normal", 0.1f);
        yield return new WaitForSeconds(0.1f);

        // Starting idle replaces the handle this flight held, so a later FlyTo stops the idle
        // loop.
        m_AnimCoroutine = StartCoroutine(_PlayIdle());

        if (finishAction != null)
        {
            finishAction.Invoke();
        }
    }

    public void FlyTo(GameObject toObj, System.Action finishAction)
    {
        if (m_AnimCoroutine != null)
        {
            StopCoroutine(m_AnimCoroutine);
            m_AnimCoroutine = null;
        }
        m_AnimCoroutine = StartCoroutine(_FlyTo(toObj, finishAction));
    }

    /// <summary>
    /// Unlike the point overload, this re-reads the target every frame and keeps facing it. It
    /// follows a moving target until within 0.1 units, then snaps onto it.
    /// </summary>
    private IEnumerator _FlyTo(GameObject toObj, System.Action finishAction)
    {
        Vector3 curWorldPos = transform.position;

        // 朝向目的地转动
        Vector3 dir = toObj.transform.position - curWorldPos;
        dir.z = 0;
        float curAngle = CurAngle(false);
        float toAngle = Vector3.Angle(Vector3.up, dir);
        if (dir.x > 0)
        {
            toAngle = -toAngle;
        }
        // 取较近的方向
        if (Mathf.Abs(toAngle - curAngle) > Mathf.Abs(toAngle + 360 - curAngle))
        {
            toAngle += 360;
        }
        if (Mathf.Abs(toAngle - curAngle) > Mathf.Abs(toAngle - 360 - curAngle))
        {
            toAngle -= 360;
        }

        float speed = toAngle > curAngle ? mRotationSpeed : -mRotationSpeed;
        speed *= 2;

        Debug.Log("CurAngle=" + curAngle + " | toAngle=" + toAngle);
        m_Animator.CrossFade("Rotate", 0.1f, 0);
        while (true)
        {
            curAngle += Time.deltaTime * speed;
            SetRotation(curAngle, false);
            if (speed > 0 && curAngle > toAngle)
            {
                break;
            }
            else if (speed < 0 && curAngle < toAngle)
            {
                break;
            }
            yield return null;
        }
        SetRotation(toAngle, false);

        m_Animator.CrossFade("Fly", 0.1f, 0);

        // 将甲壳虫移动到基础花朵中心偏小一点的点
        while ((toObj.transform.position - transform.position).magnitude > 0.1f )
        {
            dir = toObj.transform.position - transform.position;
            Vector3 normalizedDir = dir.normalized;
            float flyDistance = dir.magnitude;
            float delta = mFlySpeed * Time.deltaTime;
            delta = Mathf.Min(delta, flyDistance);
            flyDistance -= delta;
            // Advances from curWorldPos, the coroutine's own running copy, rather than from the
            // transform.
            curWorldPos = curWorldPos + normalizedDir * delta;
            transform.position = curWorldPos;

            toAngle = Vector3.Angle(Vector3.up, dir);
            if (dir.x > 0)
            {
                toAngle = -toAngle;
            }
            SetRotation(toAngle, false);
            yield return null;
        }
        transform.position = toObj.transform.position;

        m_Animator.CrossFade("Normal", 0.1f);
        yield return new WaitForSeconds(0.1f);

        m_AnimCoroutine = StartCoroutine(_PlayIdle());

        if (finishAction != null)
        {
            finishAction.Invoke();
        }
    }

    /// <summary>
    /// Replaces only the z Euler angle and keeps x and y, in local or world space as requested.
    /// </summary>
    private void SetRotation(float zAngle, bool localSpace)
    {
        if (localSpace)
        {
            Vector3 euler = transform.localRotation.eulerAngles;
            euler.z = zAngle;
            transform.localRotation = Quaternion.Euler(euler);
        }
        else
        {
            Vector3 euler = transform.rotation.eulerAngles;
            euler.z = zAngle;
            transform.rotation = Quaternion.Euler(euler);
        }
    }

    private float CurAngle(bool localSpace)
    {
        if (localSpace)
        {
            Vector3 euler = transform.localRotation.eulerAngles;
            return euler.z;
        }
        else
        {
            Vector3 euler = transform.rotation.eulerAngles;
            return euler.z;
        }
    }

    /// <summary>
    /// Reached by name from Flower.Darken; SetNormal restores white.
    /// </summary>
    public void SetDark()
    {
        var meshes = GetComponentsInChildren<SpriteMeshInstance>();
        foreach (var mesh in meshes)
        {
            mesh.color = Color.gray;
        }
    }

    public void SetNormal()
    {
        var meshes = GetComponentsInChildren<SpriteMeshInstance>();
        foreach (var mesh in meshes)
        {
            mesh.color = Color.white;
        }
    }
}
