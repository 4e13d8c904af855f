/*
 * Activates a canvas and, 0.1 seconds later, places a copy of a UI object under another UI element
 * at the same screen point. CreateObjectCopy clones the object, removes its screen and platform
 * adjustment components, and converts the original's position into the new parent's space through
 * the H helpers.
 */
using UnityEngine;

using Umeng;
using StaticData;
using UnityEngine.UI;

public class Test : MonoBehaviour 
{
	public GameObject m_Canvas = null;
    public GameObject m_OriObj = null;
    public Image m_Back = null;

	void Start () 
	{
        TestFunc();
	}
	
	void Update () 
	{
	}

    void TestFunc()
    {
        m_Canvas.SetActive(true);
        // EventMgr.DelayAction runs the copy 0.1 s after the canvas is activated, not within
        // Start.
        EventMgr.DelayAction(() =>
        {
            CreateObjectCopy(m_OriObj, m_Back.gameObject);
        }, 0.1f);
    }

    /// <summary>
    /// Returns null for a null original; otherwise it returns the clone, already parented under
    /// toParentObj.
    /// </summary>
    GameObject CreateObjectCopy(GameObject oriObject, GameObject toParentObj)
    {
        if (oriObject == null)
        {
            return null;
        }

        GameObject copyObj = GameObject.Instantiate(oriObject);
        // Destroy takes effect at the end of the frame, so these components still exist on the
        // returned copy until then.
        UIAjustForScreen ajustForScreen = copyObj.GetComponent<UIAjustForScreen>();
        if (ajustForScreen != null)
        {
            GameObject.Destroy(ajustForScreen);
        }

        UIAjustForPlatform ajust4Platform = copyObj.GetComponent<UIAjustForPlatform>();
        if (ajust4Platform != null)
        {
            GameObject.Destroy(ajust4Platform);
        }

        // The original's RectTransform decides the branch; the clone of a UI object has its own
        // RectTransform.
        RectTransform rectTrans = oriObject.GetComponent<RectTransform>();
        if (rectTrans != null)
        {
            Vector2 posScreen = H.UIPosToScreenPos(oriObject);
            RectTransform copyRectTrans = copyObj.GetComponent<RectTransform>();
            // Anchoring both corners at the parent's centre makes anchoredPosition an offset from
            // that centre before posLocal is assigned to it.
            copyRectTrans.anchorMin = Vector2.one * 0.5f;
            copyRectTrans.anchorMax = Vector2.one * 0.5f;
            copyRectTrans.SetParent(toParentObj.transform as RectTransform);
            // Scale is copied as local scale, while rotation is copied in world space after
            // parenting.
            copyObj.transform.localScale = oriObject.transform.localScale;
            copyObj.transform.rotation = oriObject.transform.rotation;

            Vector2 posLocal = H.UIScreenPosToUILocalPos(toParentObj, posScreen);
            Debug.Log("localPos.x=" + posLocal.x + " localPos.y=" + posLocal.y);
            copyRectTrans.anchoredPosition = posLocal;
        }
        else
        {
            // A non-UI object keeps the original's local position, scale and rotation under its
            // new parent.
            copyObj.transform.localPosition = oriObject.transform.localPosition;
            copyObj.transform.localScale = oriObject.transform.localScale;
            copyObj.transform.localRotation = oriObject.transform.localRotation;
            copyObj.transform.SetParent(toParentObj.transform, false);
        }

        return copyObj;
    }
}
