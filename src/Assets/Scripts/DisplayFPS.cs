/*
 * Shows a frame-rate counter and the lowest and highest rates seen in the current one-second
 * window. Update smooths the unscaled frame time and tracks its extremes. Once a second, UpdateFPS
 * writes the smoothed rate and resets both extremes to -1, so the next frame starts them again.
 */
using UnityEngine;
using TMPro;

public class DisplayFPS : MonoBehaviour
{
    public TextMeshProUGUI countText;
    public TextMeshProUGUI minText;
    public TextMeshProUGUI maxText;

    public float deltaTime;
    public float max;
    public float min;
    private float nextUpdate;

    void Update()
    {
        if (Time.realtimeSinceStartup > nextUpdate)
        {
            nextUpdate = Time.realtimeSinceStartup + 1f;
            UpdateFPS();
        }

        // Exponential moving average: each frame moves the value 10% of the way toward the newest
        // frame time.
        deltaTime += (Time.unscaledDeltaTime - deltaTime) * 0.1f;

        if (deltaTime < min || min < 0)
        {
            this.min = deltaTime;
        }

        if (deltaTime > max || max < 0)
        {
            this.max = deltaTime;
        }

        // The longest frame time gives the lowest rate, so max feeds minText and min feeds
        // maxText.
        minText.text = deltaToFPS(max).ToString();
        minText.color = FPSToColor(deltaToFPS(max));

        maxText.text = deltaToFPS(min).ToString();
        maxText.color = FPSToColor(deltaToFPS(min));
    }

    void UpdateFPS()
    {
        var fps = deltaToFPS(deltaTime);
        countText.text = fps.ToString();
        countText.color = FPSToColor(fps);

        this.min = -1;
        this.max = -1;
    }

    Color FPSToColor(float fps)
    {
        // Maps 0 to 60 fps onto hues 0 to 1/3. For example, 0 is red, 30 is yellow, and 60 or more
        // is green.
        var f = Mathf.Clamp(Mathf.Clamp(fps, 0, 60) * 2 / 360, 0, 1f);
        return Color.HSVToRGB(f, 1f, 1f);
    }

    float deltaToFPS(float delta)
    {
        var f = Mathf.Ceil(1.0f / delta);

        // A zero delta gives infinity, which is shown as 0.
        if (f == float.PositiveInfinity)
        {
            return 0;
        }

        return f;
    }
}
