/*
 * Flies a rocket up column x, from local y -1 to just below the top row, in 0.8 seconds. It then
 * plays a sound, starts Fire1 on the top cell in both directions and deactivates.
 */
using UnityEngine;
using System.Collections;

public class Rocket : MonoBehaviour {
    public int x;
    void OnEnable() {
        // x*0.59 gives the column's local x; for x = 2 and mapSizeY = 9 the target is (1.18,
        // 8*0.59 - 0.1 = 4.62).
        transform.localPosition = new Vector3(x*Valuables.cellSize, -1, -3);
        StartCoroutine(RocketMoving(new Vector3(x*Valuables.cellSize,(GribManager.manager.mapSizeY-1)*Valuables.cellSize - 0.1f, -3), 0.8f));
    }

    IEnumerator RocketMoving(Vector3 _endLocalposition, float _time){
        Vector3 _startLocalposition = transform.localPosition;
        float timePassed = 0;
        while(Vector2.Distance(_startLocalposition,_endLocalposition) > 0.05f && timePassed < _time){
            timePassed += Time.deltaTime;
            float percentageComplete = timePassed / _time;
            transform.localPosition = Vector3.Lerp(_startLocalposition, _endLocalposition, percentageComplete);
            yield return null;
        }
        transform.localPosition = _endLocalposition;
        SoundController.Sound.Play(15);
        EffectManager.manager.Fire1(x, GribManager.manager.mapSizeY -1, -1);
        EffectManager.manager.Fire1(x, GribManager.manager.mapSizeY -1, 1);
        gameObject.SetActive(false);
    }
}
