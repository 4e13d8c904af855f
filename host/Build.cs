// Small helpers the scene builders share: what Unity's editor does when an object is placed in a scene.
using System;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // A new object under parent (null: a scene root).
    public static GameObject Obj(string name, Transform parent = null)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }
        return go;
    }

    // A new object under parent carrying a T; returns the T.
    public static T Add<T>(string name, Transform parent = null) where T : Component
    {
        return Obj(name, parent).AddComponent<T>();
    }

    // A UI object (RectTransform) of the given size at an anchored position.
    public static RectTransform UI(string name, Transform parent, float width = 100, float height = 100, float x = 0, float y = 0)
    {
        RectTransform rect = Add<RectTransform>(name, parent);
        rect.sizeDelta = new Vector2(width, height);
        rect.anchoredPosition = new Vector2(x, y);
        return rect;
    }

    // A UI button with an Image at an anchored position, wired as the inspector's OnClick list would be.
    public static Button Btn(string name, Transform parent, Action onClick = null, float x = 0, float y = 0)
    {
        RectTransform rect = UI(name, parent, 120, 60, x, y);
        rect.gameObject.AddComponent<Image>();
        Button button = rect.gameObject.AddComponent<Button>();
        if (onClick != null)
        {
            button.onClick.AddListener(() => onClick());
        }
        return button;
    }

    // A UI Text showing text.
    public static Text Txt(string name, Transform parent, string text = "")
    {
        Text t = UI(name, parent, 400, 60).gameObject.AddComponent<Text>();
        t.text = text;
        return t;
    }

    // A screen-space overlay canvas (the engine fits a root canvas to the screen).
    public static RectTransform Canvas(string name, Transform parent)
    {
        RectTransform rect = UI(name, parent, 720, 1280);
        rect.gameObject.AddComponent<Canvas>();
        return rect;
    }
}
