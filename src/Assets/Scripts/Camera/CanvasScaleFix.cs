/*
 * Each frame, resizes a RectTransform to a square sized by the screen aspect and scales it by the
 * inverse aspect.
 */
using UnityEngine;

public class CanvasScaleFix : MonoBehaviour
{
    static float multiplier = 500;
    static float divider = 250;

    RectTransform rect;

    void Awake()
    {
        rect = GetComponent<RectTransform>();
    }

    void Update()
    {
        var aspect = (float)Screen.width / Screen.height;
        var inverseAspect = (float)Screen.height / Screen.width;

        // At 1920x1080 the aspect is about 1.78, so each side is about 889 and the scale is 0.5625
        // / 250 = 0.00225.
        rect.sizeDelta = new Vector2(aspect * multiplier, aspect * multiplier);
        float sc = inverseAspect / divider;
        transform.localScale = new Vector3(sc, sc, sc);
    }
}
