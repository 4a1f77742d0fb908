/*
 * Rescales the object's x to match the screen's width relative to a 480 by 854 layout, leaving the
 * height as set.
 */
using UnityEngine;

/**
*Adjust the game size with any other resolution
**/
public class MultiResolution : MonoBehaviour {
    private static float BASE_WIDTH = 480.0f;
    private static float BASE_HEIGHT= 854.0f;

    private Transform m_tranform;

    private float baseRatio;
    private float percentScale;

	void Start () {
        m_tranform = transform;
        setScale();
	}

    void setScale()
    {
        // baseRatio is the width a 480:854 layout would have at this height; on 1080x2340,
        // 2340*480/854 ≈ 1315, so the x scale is multiplied by 1080/1315 ≈ 0.82.
        baseRatio = BASE_WIDTH/BASE_HEIGHT * Screen.height;
        percentScale = Screen.width / baseRatio;
        m_tranform.localScale = new Vector3(m_tranform.localScale.x * percentScale, m_tranform.localScale.y, 1);
    }
}
