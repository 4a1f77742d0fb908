/*
 * Moves the effect to local (0, 0, -3) over 0.8 seconds through Common.moveTolocal. Disable() only
 * builds an iterator here; when iterated, it re-adds the effect to EffectManager's magicEffect
 * list, parks it and deactivates it.
 */
using UnityEngine;
using System.Collections;

public class MagicEffect : MonoBehaviour {
    public SpriteRenderer Render;
	Vector3 newpos;
    void OnEnable(){
        newpos = new Vector3(0,0,-3);
        Common.common.moveTolocal(gameObject, newpos, 0.8f, Disable());
    }
	
    IEnumerator Disable () {
        EffectManager.manager.magicEffect.Add(this);
        gameObject.transform.localPosition = new Vector3(10, 10, -3);
        gameObject.SetActive(false);
		yield break;
	}
}
