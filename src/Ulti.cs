/*
 * Slides an object to a new local x and y by building a legacy AnimationClip at runtime from
 * linear curves, adding it to the object's Animation component under the name Moveto and playing
 * it. Each call replaces the previous Moveto clip, and the clip object is destroyed once duration
 * has passed. A curve on the Animation's enabled property runs from 1 to 0 over the same time, so
 * the component also switches off as the move ends. The overloads differ in whether they activate
 * the object, hold local z at a fixed value, or start from a given position instead of the current
 * one.
 */
using UnityEngine;

public class Ulti : MonoBehaviour {
	public static void MoveTo(GameObject obj, Vector2 NewPos, float duration){
		obj.SetActive(true);
		Animation animation = obj.GetComponent<Animation>();
		// With more than one clip present, the old Moveto clip asset is destroyed here, while the
		// other overloads only remove it from the component.
		if (animation.GetClipCount() > 1) {
			Destroy(animation.GetClip("Moveto"));
		}
		animation.enabled = true;
		AnimationClip clip = new AnimationClip();
		clip.legacy = true;
		// Start values are read now, so a move begun part-way through another starts from the
		// current position.
		AnimationCurve curveX = AnimationCurve.Linear(0.0f, obj.transform.localPosition.x, duration, NewPos.x);
		AnimationCurve curveY = AnimationCurve.Linear(0.0f, obj.transform.localPosition.y, duration, NewPos.y);
		AnimationCurve curveEnabled = AnimationCurve.Linear (0.0f, 1, duration, 0);
		clip.SetCurve (string.Empty, typeof(Transform), "localPosition.x", curveX);
		clip.SetCurve (string.Empty, typeof(Transform), "localPosition.y", curveY);
		clip.SetCurve (string.Empty, typeof(Animation), "m_Enabled", curveEnabled);
		animation.AddClip (clip, "Moveto");
		animation.Play ("Moveto");
		Destroy (clip, duration);
	}
	public static void MoveTo(GameObject obj, Vector2 NewPos, float duration, float z){
		Animation animation = obj.GetComponent<Animation>();
		if (animation.GetClipCount() > 1) {
			animation.RemoveClip("Moveto");
		}
		animation.enabled = true;
		AnimationClip clip = new AnimationClip();
		clip.legacy = true;
		AnimationCurve curveX = AnimationCurve.Linear(0.0f, obj.transform.localPosition.x, duration, NewPos.x);
		AnimationCurve curveY = AnimationCurve.Linear(0.0f, obj.transform.localPosition.y, duration, NewPos.y);
		AnimationCurve curveZ = AnimationCurve.Linear(0.0f, z, duration, z);
		AnimationCurve curveEnabled = AnimationCurve.Linear (0.0f, 1, duration, 0);
		clip.SetCurve (string.Empty, typeof(Transform), "localPosition.x", curveX);
		clip.SetCurve (string.Empty, typeof(Transform), "localPosition.y", curveY);
		clip.SetCurve (string.Empty, typeof(Transform), "localPosition.z", curveZ);
		clip.SetCurve (string.Empty, typeof(Animation), "m_Enabled", curveEnabled);
		animation.AddClip (clip, "Moveto");
		animation.Play ("Moveto");
		Destroy (clip, duration);
	}
	public static void MoveTo(GameObject obj,Vector2 startpos, Vector2 NewPos, float duration, float z){
		Animation animation = obj.GetComponent<Animation>();
		if (animation.GetClipCount() > 1) {
			animation.RemoveClip("Moveto");
		}
		animation.enabled = true;
		AnimationClip clip = new AnimationClip();
		clip.legacy = true;
		AnimationCurve curveX = AnimationCurve.Linear(0.0f, startpos.x, duration, NewPos.x);
		AnimationCurve curveY = AnimationCurve.Linear(0.0f, startpos.y, duration, NewPos.y);
		AnimationCurve curveZ = AnimationCurve.Linear(0.0f, z, duration, z);
		AnimationCurve curveEnabled = AnimationCurve.Linear (0.0f, 1, duration, 0);
		clip.SetCurve (string.Empty, typeof(Transform), "localPosition.x", curveX);
		clip.SetCurve (string.Empty, typeof(Transform), "localPosition.y", curveY);
		clip.SetCurve (string.Empty, typeof(Transform), "localPosition.z", curveZ);
		clip.SetCurve (string.Empty, typeof(Animation), "m_Enabled", curveEnabled);
		animation.AddClip (clip, "Moveto");
		animation.Play ("Moveto");
		Destroy (clip, duration);
	}
}
