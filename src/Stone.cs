/*
 * Tints the stone's own SpriteRenderer gray or white when it is dimmed or restored.
 */
using UnityEngine;

public class Stone : MonoBehaviour
{
    public void SetDark()
    {
        GetComponent<SpriteRenderer>().color = Color.gray;
    }

    public void SetNormal()
    {
        GetComponent<SpriteRenderer>().color = Color.white;
    }
}
