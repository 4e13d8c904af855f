// How the screen's proportions differ from the 640x960 standard the UI was laid out for.
using UnityEngine;

public static class UIAdapter
{
    // The screen's height/width ratio over 960/640: 1 on a 640x960 screen, about 1.19 on 720x1280.
    public static float ScreenRatioChangedValue
    {
        get { return ((float)Screen.height / Screen.width) / (960f / 640f); }
    }
}
