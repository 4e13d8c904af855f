// Small helpers: resources, the pointer (mouse button 0 or one finger) and UI positions on screen.
using UnityEngine;
using UnityEngine.EventSystems;

public static class H
{
    // The asset at folder/name (a prefab comes back as its template; callers instantiate it).
    public static Object GetResource(string name, string folder)
    {
        return Resources.Load(folder + "/" + name);
    }

    public static Sprite GetResourceSprite(string name, string folder)
    {
        return Resources.Load<Sprite>(folder + "/" + name);
    }

    public static bool IsPointerDown()
    {
        return Input.GetMouseButtonDown(0);
    }

    public static bool IsPointerUp()
    {
        return Input.GetMouseButtonUp(0);
    }

    public static Vector3 PointerPosition
    {
        get { return Input.mousePosition; }
    }

    public static bool IsPointerOverUIObject()
    {
        return EventSystem.current.IsPointerOverGameObject();
    }

    public static Canvas GetCanvas(GameObject go)
    {
        return go.GetComponentInParent<Canvas>();
    }

    // On a screen-space overlay canvas a UI object's world position is its screen point; on any other the camera
    // maps it.
    public static Vector2 UIPosToScreenPos(GameObject go)
    {
        Canvas canvas = GetCanvas(go);
        if (canvas != null && canvas.renderMode != RenderMode.ScreenSpaceOverlay)
        {
            return Camera.main.WorldToScreenPoint(go.transform.position);
        }
        return go.transform.position;
    }

    // The screen point in parent's local space, measured from its pivot.
    public static Vector2 UIScreenPosToUILocalPos(GameObject parent, Vector2 screenPos)
    {
        return parent.transform.InverseTransformPoint(screenPos);
    }

    // A rough reading time in seconds: 0.15 s a character.
    public static float GetGrossTextReadTime(string text)
    {
        return text.Length * 0.15f;
    }
}
