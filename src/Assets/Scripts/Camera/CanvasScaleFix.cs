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
        var scale1 = (float)Screen.width / (float)Screen.height;
        var scale2 = (float)Screen.height / (float)Screen.width;

        rect.sizeDelta = new Vector2(scale1 * multiplier, scale1 * multiplier);
        float sc = scale2 / divider;
        transform.localScale = new Vector3(sc, sc, sc);
    }
}
