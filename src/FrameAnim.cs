// A frame-by-frame sprite animation (the girl's turn); the scripts only show and hide its object.
using UnityEngine;

public class FrameAnim : MonoBehaviour
{
}
