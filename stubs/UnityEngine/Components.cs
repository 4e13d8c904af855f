// Stand-in for the Unity engine: Transform, RectTransform, renderers, Animator, Animation, Camera, Canvas.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform mParent;
        [NonSerialized] internal List<Transform> mChildren = new List<Transform>();
        internal Vector3 mLocalPosition;
        internal Quaternion mLocalRotation = Quaternion.identity;
        internal Vector3 mLocalScale = Vector3.one;
        internal virtual Vector3 GetLocal() => mLocalPosition;
        internal virtual void SetLocal(Vector3 v) { mLocalPosition = v; }
        public Vector3 localPosition { get => GetLocal(); set => SetLocal(value); }
        public Quaternion localRotation { get => mLocalRotation; set => mLocalRotation = value; }
        public Vector3 localScale { get => mLocalScale; set => mLocalScale = value; }
        public Vector3 position
        {
            get => mParent != null ? mParent.TransformPoint(localPosition) : localPosition;
            set => localPosition = mParent != null ? mParent.InverseTransformPoint(value) : value;
        }
        public Quaternion rotation
        {
            get => mParent != null ? mParent.rotation * mLocalRotation : mLocalRotation;
            set => mLocalRotation = mParent != null ? Quaternion.Inverse(mParent.rotation) * value : value;
        }
        public Vector3 lossyScale => mParent != null ? Vector3.Scale(mParent.lossyScale, mLocalScale) : mLocalScale;
        public Vector3 TransformPoint(Vector3 v)
        {
            Vector3 p = localPosition + mLocalRotation * Vector3.Scale(mLocalScale, v);
            return mParent != null ? mParent.TransformPoint(p) : p;
        }
        public Vector3 InverseTransformPoint(Vector3 v)
        {
            Vector3 p = Quaternion.Inverse(mLocalRotation) * ((mParent != null ? mParent.InverseTransformPoint(v) : v) - localPosition);
            return new Vector3(Div(p.x, mLocalScale.x), Div(p.y, mLocalScale.y), Div(p.z, mLocalScale.z));
        }
        static float Div(float a, float b) => b == 0 ? 0 : a / b;
        public Transform parent { get => mParent; set => SetParent(value, true); }
        public int childCount => mChildren.Count;
        public Transform GetChild(int i) => mChildren[i];
        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == (object)mParent) return;
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            bool wasActive = mGameObject.activeInHierarchy;
            mParent?.mChildren.Remove(this);
            mParent = p;
            p?.mChildren.Add(this);
            if (worldPositionStays) {
                position = pos;
                rotation = rot;
                Vector3 ps = p != null ? p.lossyScale : Vector3.one;
                mLocalScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            if (wasActive != mGameObject.activeInHierarchy) Engine.Refresh(mGameObject);
        }
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/')) {
                t = t.mChildren.Find(c => c.mGameObject.mName == part);
                if (t == null) return null;
            }
            return t;
        }
        public void SetSiblingIndex(int i)
        {
            // A root transform keeps its place here, whereas Unity reorders root objects within
            // the scene.
            if (mParent == null) return;
            mParent.mChildren.Remove(this);
            mParent.mChildren.Insert(Math.Clamp(i, 0, mParent.mChildren.Count), this);
        }
        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
        public IEnumerator GetEnumerator() => mChildren.ToArray().GetEnumerator();
    }

    // anchoredPosition (with the anchors) is the truth; localPosition follows from the parent's rect.
    public sealed class RectTransform : Transform
    {
        public enum Axis { Horizontal = 0, Vertical = 1 }
        internal Vector2 mAnchorMin = new Vector2(0.5f, 0.5f), mAnchorMax = new Vector2(0.5f, 0.5f), mPivot = new Vector2(0.5f, 0.5f);
        internal Vector2 mSizeDelta = new Vector2(100, 100), mAnchored;
        Rect ParentRect => mParent is RectTransform p ? p.rect : new Rect();
        Vector2 AnchorRef
        {
            get {
                Rect r = ParentRect;
                return r.min + Vector2.Scale(r.size, mAnchorMin + Vector2.Scale(mAnchorMax - mAnchorMin, mPivot));
            }
        }
        internal override Vector3 GetLocal() { Vector2 p = AnchorRef + mAnchored; return new Vector3(p.x, p.y, mLocalPosition.z); }
        internal override void SetLocal(Vector3 v) { mAnchored = (Vector2)v - AnchorRef; mLocalPosition.z = v.z; }
        public Vector2 anchoredPosition { get => mAnchored; set => mAnchored = value; }
        public Vector3 anchoredPosition3D
        {
            get => new Vector3(mAnchored.x, mAnchored.y, mLocalPosition.z);
            set { mAnchored = value; mLocalPosition.z = value.z; }
        }
        public Vector2 anchorMin { get => mAnchorMin; set => mAnchorMin = value; }
        public Vector2 anchorMax { get => mAnchorMax; set => mAnchorMax = value; }
        public Vector2 pivot { get => mPivot; set => mPivot = value; }
        public Vector2 sizeDelta { get => mSizeDelta; set => mSizeDelta = value; }
        public Rect rect
        {
            get {
                Vector2 s = Vector2.Scale(ParentRect.size, mAnchorMax - mAnchorMin) + mSizeDelta;
                return new Rect(-mPivot.x * s.x, -mPivot.y * s.y, s.x, s.y);
            }
        }
        public Vector2 offsetMin
        {
            get => mAnchored - Vector2.Scale(mSizeDelta, mPivot);
            set { Vector2 d = value - offsetMin; mSizeDelta -= d; mAnchored += Vector2.Scale(d, Vector2.one - mPivot); }
        }
        public Vector2 offsetMax
        {
            get => mAnchored + Vector2.Scale(mSizeDelta, Vector2.one - mPivot);
            set { Vector2 d = value - offsetMax; mSizeDelta += d; mAnchored += Vector2.Scale(d, mPivot); }
        }
        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            int i = (int)axis;
            mSizeDelta[i] = size - ParentRect.size[i] * (mAnchorMax[i] - mAnchorMin[i]);
        }
    }

    public class Material : Object
    {
        internal Dictionary<string, float> mFloats = new Dictionary<string, float>();
        public void SetFloat(string n, float v) { mFloats[n] = v; }
        public float GetFloat(string n) => mFloats.TryGetValue(n, out float v) ? v : 0;
    }

    public class Renderer : Component
    {
        internal bool mEnabled = true;
        internal Material mMaterial;
        public bool enabled { get => mEnabled; set => mEnabled = value; }
        public Material material { get => mMaterial ?? (mMaterial = new Material { name = "Default (Instance)" }); set => mMaterial = value; }
        // Every sprite is 100x100 px at 100 px per unit: one world unit, scaled.
        public virtual Bounds bounds
        {
            get { Vector3 s = transform.lossyScale; return new Bounds(transform.position, new Vector3(Math.Abs(s.x), Math.Abs(s.y), 0)); }
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public sealed class MeshRenderer : Renderer { }

    public sealed class LineRenderer : Renderer
    {
        internal List<Vector3> mPositions = new List<Vector3>();
        public int positionCount
        {
            get => mPositions.Count;
            set { while (mPositions.Count > value) mPositions.RemoveAt(mPositions.Count - 1); while (mPositions.Count < value) mPositions.Add(Vector3.zero); }
        }
        public void SetPosition(int i, Vector3 p) { mPositions[i] = p; }
        public Vector3 GetPosition(int i) => mPositions[i];
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
    }

    public sealed class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
    }

    public sealed class GUITexture : Behaviour
    {
        public Rect pixelInset { get; set; }
        public Rect GetScreenRect()
        {
            Vector3 p = transform.position, s = transform.localScale;
            Rect i = pixelInset;
            return new Rect(p.x * Screen.width + i.x, p.y * Screen.height + i.y, s.x * Screen.width + i.width, s.y * Screen.height + i.height);
        }
    }

    public struct AnimatorStateInfo
    {
        internal string mName;
        public float normalizedTime { get; internal set; }
        public bool IsName(string name) => name == mName || name == "Base Layer." + mName;
    }

    // Records the state played; every state lasts one second of scaled time.
    public sealed class Animator : Behaviour
    {
        internal string mState = "";
        internal double mStart;
        internal float mStartNormalized;
        internal Dictionary<string, bool> mParams = new Dictionary<string, bool>();
        public void Play(string stateName) => Play(stateName, -1, 0);
        public void Play(string stateName, int layer, float normalizedTime)
        {
            mState = stateName;
            mStart = Engine.sTime;
            mStartNormalized = float.IsInfinity(normalizedTime) ? 0 : normalizedTime;
        }
        /// <summary>
        /// The transition duration is ignored and the state starts at once; Unity blends into it
        /// over that fraction of the state's length.
        /// </summary>
        public void CrossFade(string stateName, float normalizedTransitionDuration) => Play(stateName, -1, 0);
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer) => Play(stateName, layer, 0);
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer, float normalizedTimeOffset) => Play(stateName, layer, normalizedTimeOffset);
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            new AnimatorStateInfo { mName = mState, normalizedTime = mStartNormalized + (float)(Engine.sTime - mStart) };
        public void SetBool(string n, bool v) { mParams[n] = v; }
        /// <summary>
        /// An unknown parameter quietly reads as false; Unity also logs that the parameter does not
        /// exist.
        /// </summary>
        public bool GetBool(string n) => mParams.TryGetValue(n, out bool v) && v;
    }

    // Records the clip played; every clip lasts one second of scaled time.
    public sealed class Animation : Behaviour
    {
        internal string mClip = "";
        internal double mEnd = -1;
        public bool Play(string animation)
        {
            if (!mGameObject.activeInHierarchy) return false;
            mClip = animation;
            mEnd = Engine.sTime + 1;
            return true;
        }
        public void Stop() { mEnd = -1; }
        public bool isPlaying => Engine.sTime < mEnd;
    }

    public sealed class Camera : Behaviour
    {
        /// <summary>
        /// Unity gives a new camera an orthographic size of 5; this stub starts at 6.4.
        /// </summary>
        public float orthographicSize { get; set; } = 6.4f;
        public static Camera main
        {
            get {
                // Any enabled camera on an active, non-template object qualifies, and the first
                // one registered wins; Unity returns only an enabled camera tagged MainCamera.
                foreach (GameObject go in Engine.sObjects)
                    if (!go.mDestroyed && go.activeInHierarchy && !go.IsTemplate && go.GetComponent<Camera>() is Camera c && c.mEnabled) return c;
                return null;
            }
        }
        float UnitsPerPixel => orthographicSize * 2 / Screen.height;
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            // The view is taken as orthographic and unrotated, with the screen centre on the
            // camera; Unity also applies the camera's rotation and, for a perspective camera, its
            // projection.
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z + p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 c = transform.position;
            return new Vector3((w.x - c.x) / UnitsPerPixel + Screen.width / 2f, (w.y - c.y) / UnitsPerPixel + Screen.height / 2f, w.z - c.z);
        }
    }

    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

    // A root canvas covers the screen as a screen-space overlay: its children's positions are screen pixels.
    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public int sortingOrder { get; set; }
        public bool isRootCanvas => transform.mParent == null || transform.mParent.mGameObject.GetComponentInParent<Canvas>() == null;
        public float scaleFactor
        {
            get {
                UI.CanvasScaler s = GetComponent<UI.CanvasScaler>();
                if (s == null || s.uiScaleMode != UI.CanvasScaler.ScaleMode.ScaleWithScreenSize) return s != null ? s.scaleFactor : 1;
                double w = Math.Log(Screen.width / s.referenceResolution.x, 2), h = Math.Log(Screen.height / s.referenceResolution.y, 2);
                return (float)Math.Pow(2, w + (h - w) * s.matchWidthOrHeight);
            }
        }
        internal static void DriveRoots()
        {
            foreach (GameObject go in Engine.sObjects) {
                Canvas c = go.GetComponent<Canvas>();
                if (c == null || go.mDestroyed || !go.activeInHierarchy || c.renderMode == RenderMode.WorldSpace || !c.isRootCanvas) continue;
                RectTransform rt = (RectTransform)go.mTransform;
                float s = c.scaleFactor;
                Vector3 ps = rt.mParent != null ? rt.mParent.lossyScale : Vector3.one;
                rt.mLocalScale = new Vector3(s / ps.x, s / ps.y, s / ps.z);
                rt.mSizeDelta = new Vector2(Screen.width / s, Screen.height / s) - Vector2.Scale(rt.mAnchorMax - rt.mAnchorMin, rt.mParent is RectTransform p ? p.rect.size : Vector2.zero);
                rt.rotation = Quaternion.identity;
                rt.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
            }
        }
    }
}
