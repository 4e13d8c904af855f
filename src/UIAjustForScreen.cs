// Adjusts a UI object for the screen's size; the scripts only remove it from copies of UI objects.
using UnityEngine;

public class UIAjustForScreen : MonoBehaviour
{
}
