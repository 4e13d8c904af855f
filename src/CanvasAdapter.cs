/*
 * At start, sets the CanvasScaler's width-or-height match by comparing the screen's aspect ratio
 * with 640:960.
 */
using UnityEngine;
using UnityEngine.UI;

// 适配宽窄屏幕
public class CanvasAdapter : MonoBehaviour {

	void Start () {
		var cs = GetComponent<CanvasScaler>();
        if (cs != null) {
            if (IsWiderThanStandard()) {
                // 锁高度                
                cs.matchWidthOrHeight = 1.0f;
            } else {
                // 锁宽度
                cs.matchWidthOrHeight = 0.0f;
            }
        }

	}
    public static bool IsWiderThanStandard() {
        // 640/960 is about 0.667, so 768x1024 (0.75) counts as wider and 1080x1920 (0.5625) does
        // not.
        if (((float)Screen.width / (float)Screen.height) > (640.0f / 960.0f)) {
            return true;
        }
        return false;
    }
}
