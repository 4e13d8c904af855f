// Stand-in for the Unity engine: the UI components (data holders, no drawing), UnityEvent and the event system's
// pointer test against the UI on screen.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public class UnityEvent
    {
        internal List<UnityAction> mCalls = new List<UnityAction>();
        public void AddListener(UnityAction call) { mCalls.Add(call); }
        public void RemoveAllListeners() { mCalls.Clear(); }
        public void Invoke() { foreach (UnityAction a in mCalls.ToArray()) a(); }
    }
}

namespace UnityEngine.UI
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public RectTransform rectTransform => (RectTransform)transform;
    }

    public abstract class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
        public virtual void SetNativeSize() { }

        // Whether the screen point lies in this graphic's rect, seen through its canvas (other than a screen-space
        // overlay, a canvas is mapped to the screen through the camera).
        internal bool Hit(Vector2 p)
        {
            Canvas canvas = gameObject.GetComponentInParent<Canvas>();
            if (!raycastTarget || !enabled || !gameObject.activeInHierarchy || gameObject.IsTemplate || canvas == null || !canvas.enabled) return false;
            Rect r = rectTransform.rect;
            Vector2 a = ToScreen(canvas, r.min), b = ToScreen(canvas, r.min + r.size);
            return p.x >= Mathf.Min(a.x, b.x) && p.x <= Mathf.Max(a.x, b.x) && p.y >= Mathf.Min(a.y, b.y) && p.y <= Mathf.Max(a.y, b.y);
        }

        Vector2 ToScreen(Canvas canvas, Vector2 local)
        {
            Vector3 w = transform.TransformPoint(local);
            // Non-overlay canvases are mapped through Camera.main, not through the canvas's own
            // worldCamera as in Unity.
            return canvas.renderMode == RenderMode.ScreenSpaceOverlay ? w : Camera.main.WorldToScreenPoint(w);
        }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        public string text { get; set; } = "";
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
        public override void SetNativeSize() { if (sprite != null) rectTransform.sizeDelta = sprite.rect.size; }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class Slider : Selectable
    {
        float mValue;
        /// <summary>
        /// The value is clamped to 0..1, Unity's default minValue and maxValue, which this stub
        /// lacks.
        /// </summary>
        public float value { get => mValue; set => mValue = Mathf.Clamp(value, 0, 1); }
    }

    // Normalized position 0 puts the content's left (bottom) edge on the viewport's, 1 its right (top) edge.
    public class ScrollRect : UIBehaviour
    {
        public RectTransform content { get; set; }
        public RectTransform viewport { get; set; }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        RectTransform View => viewport != null ? viewport : rectTransform;
        float Get(int axis)
        {
            Rect v = View.rect, c = content.rect;
            float hidden = c.size[axis] - v.size[axis];
            float contentMin = content.localPosition[axis] + c.min[axis];
            if (hidden <= 0) return v.min[axis] > contentMin ? 1 : 0;
            return (v.min[axis] - contentMin) / hidden;
        }
        void Set(int axis, float value)
        {
            Rect v = View.rect, c = content.rect;
            Vector3 p = content.localPosition;
            p[axis] = v.min[axis] - (c.size[axis] - v.size[axis]) * value - c.min[axis];
            content.localPosition = p;
        }
        public float horizontalNormalizedPosition { get => Get(0); set => Set(0, value); }
        public float verticalNormalizedPosition { get => Get(1); set => Set(1, value); }
    }

    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }
        public ScaleMode uiScaleMode { get; set; }
        public Vector2 referenceResolution { get; set; } = new Vector2(800, 600);
        public float matchWidthOrHeight { get; set; }
        public float scaleFactor { get; set; } = 1;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        // The first active event system, as Camera.main finds the camera.
        public static EventSystem current
        {
            get {
                foreach (GameObject go in Engine.sObjects)
                    if (go.activeInHierarchy && !go.IsTemplate && go.GetComponent<EventSystem>() is EventSystem e && e.enabled) return e;
                return null;
            }
        }

        // The pointer is over a GameObject when an active graphic that is a raycast target lies under it.
        public bool IsPointerOverGameObject()
        {
            foreach (GameObject go in Engine.sObjects)
                foreach (Component c in go.mComponents)
                    if (c is Graphic g && g.Hit(Input.mousePosition)) return true;
            return false;
        }
    }
}
