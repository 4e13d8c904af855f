/*
 * Measures this object's screen area, converts it to fractions of the screen size, and hands it to
 * clipRootObj. A GUITexture is measured first; otherwise the sprite's world bounds are projected
 * through the main camera.
 */
using UnityEngine;

public class ClipRect : MonoBehaviour {
	public ClipObj clipRootObj;
	/// <summary>
	/// Set by UpdateClipRect so that Start skips measuring once it has already run.
	/// </summary>
	private bool disableUpdateFromStart;

	void Start () {
		var spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
		if (spriteRenderer != null) {
			// Zero alpha hides the sprite but keeps its bounds available for measuring.
			spriteRenderer.color = new Color(1,1,1,0);
		}
		if (!disableUpdateFromStart) {
			UpdateClipRect();
		}

	}

	private void UpdateClipRect(){
		disableUpdateFromStart = true;
		float width = Screen.width;
		float height = Screen.height;
		var guiTexture = gameObject.GetComponent<GUITexture>();
		if (guiTexture != null) {
			var r = guiTexture.GetScreenRect();
			var cr = new Rect(r.x / width,r.y / height, r.width / width,  r.height / height);
			if (clipRootObj != null){
				clipRootObj.SetClipScreenRect(cr);
			}
		}else{
			var spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
			if (spriteRenderer != null){
				// The max and min bounds give the top-right and bottom-left pixels. On an 800x600
				// screen, (500,450) and (100,150) give the rect (0.125, 0.25, 0.5, 0.5).
				var tr = Camera.main.WorldToScreenPoint(spriteRenderer.bounds.max);
				var bl = Camera.main.WorldToScreenPoint(spriteRenderer.bounds.min);
				var cr = new Rect();
				cr.x = bl.x / width;
				cr.y = bl.y / height;
				cr.width = (tr.x - bl.x) / width;
				cr.height = (tr.y - bl.y) / height; 
				if (clipRootObj != null){
					clipRootObj.SetClipScreenRect(cr);
				}
			}
		}
	}


}
