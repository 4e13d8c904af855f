/*
 * Pushes a clip rectangle, given in screen fractions, into this object's renderer material and
 * then recursively into its children. A SpriteRenderer takes priority over a MeshRenderer, and
 * objects with neither still forward the rectangle to their children.
 */
using UnityEngine;

public class ClipObj : MonoBehaviour {

	void Start () {
		
	}
	
	public void SetClipScreenRect(Rect rect){
		var spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
		if (spriteRenderer != null){
			spriteRenderer.material.SetFloat("_ClipLeft" , rect.x);
			spriteRenderer.material.SetFloat("_ClipRight" , rect.x + rect.width);
			// Top is y plus height. For example, rect (0.2, 0.1, 0.5, 0.3) gives left 0.2, right
			// 0.7, top 0.4 and bottom 0.1.
			spriteRenderer.material.SetFloat("_ClipTop" , rect.y + rect.height);
			spriteRenderer.material.SetFloat("_ClipBottom" , rect.y);
		}else{
			var meshRenderer = gameObject.GetComponent<MeshRenderer>();
			if(meshRenderer != null){
				meshRenderer.material.SetFloat("_ClipLeft" , rect.x);
				meshRenderer.material.SetFloat("_ClipRight" , rect.x + rect.width);
				meshRenderer.material.SetFloat("_ClipTop" , rect.y + rect.height);
				meshRenderer.material.SetFloat("_ClipBottom" , rect.y);
			}
		}

		// Only direct children are checked. A child without ClipObj ends the recursion on that
		// branch.
		for (var i=0 ; i<gameObject.transform.childCount ; i++){
			var child = gameObject.transform.GetChild(i).gameObject;
			var co = child.GetComponent<ClipObj>();
			if (co != null){
				co.SetClipScreenRect(rect);
			}
		}

    }



}
