// Fades this object's UI graphics and sprites out over a short time, then restores their colours and runs an action.
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class FadeOut : MonoBehaviour
{
    const float FadeTime = 0.3f;

    public void StartFadeOut(System.Action action)
    {
        StartCoroutine(_FadeOut(action));
    }

    IEnumerator _FadeOut(System.Action action)
    {
        Graphic[] graphics = GetComponentsInChildren<Graphic>();
        SpriteRenderer[] sprites = GetComponentsInChildren<SpriteRenderer>();
        Color[] graphicColors = new Color[graphics.Length];
        Color[] spriteColors = new Color[sprites.Length];
        for (int i = 0; i < graphics.Length; ++i)
            graphicColors[i] = graphics[i].color;
        for (int i = 0; i < sprites.Length; ++i)
            spriteColors[i] = sprites[i].color;

        for (float t = 0; t <= FadeTime; t += Time.deltaTime)
        {
            SetAlpha(graphics, graphicColors, sprites, spriteColors, 1 - t / FadeTime);
            yield return null;
        }
        // Back to the full colours, so the object shows again when it is next activated.
        SetAlpha(graphics, graphicColors, sprites, spriteColors, 1);
        action();
    }

    static void SetAlpha(Graphic[] graphics, Color[] graphicColors, SpriteRenderer[] sprites, Color[] spriteColors, float k)
    {
        for (int i = 0; i < graphics.Length; ++i)
            graphics[i].color = new Color(graphicColors[i].r, graphicColors[i].g, graphicColors[i].b, graphicColors[i].a * k);
        for (int i = 0; i < sprites.Length; ++i)
            sprites[i].color = new Color(spriteColors[i].r, spriteColors[i].g, spriteColors[i].b, spriteColors[i].a * k);
    }
}
