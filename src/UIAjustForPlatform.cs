// Adjusts a UI object for the platform; the scripts only remove it from copies of UI objects.
using UnityEngine;

public class UIAjustForPlatform : MonoBehaviour
{
}
