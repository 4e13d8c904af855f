// Stand-in for Anima2D's SpriteMeshInstance: the renderer component whose tint colour the game sets.
using UnityEngine;

namespace Anima2D
{
    public class SpriteMeshInstance : MonoBehaviour
    {
        public Color color = Color.white;
    }
}
