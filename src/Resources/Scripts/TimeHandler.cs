/*
 * Tweens Time.timeScale on unscaled time, so it runs even at scale 0, and keeps fixedDeltaTime at
 * 0.02 s × scale. The latest tween is stored so a later call can kill it.
 */
using DG.Tweening;
using UnityEngine;

public class TimeHandler : MonoBehaviour
{
    
    public static TimeHandler Instance;

    private Tweener currentTween;

    private void Awake()
    {
        Instance = this;
    }
    public Tweener TweenTimeScale(float newTimeScale = 1, float duration = 1, bool killTween = false)
    {
        if (killTween)
        {
            currentTween?.Kill();
        }
        // For example, a scale of 0.5 gives a fixedDeltaTime of 0.01 s.
        currentTween = DOTween.To(delegate(float x) { Time.timeScale = x; Time.fixedDeltaTime = Time.timeScale * 0.02f; }, Time.timeScale, newTimeScale, duration).SetUpdate(true);
        return currentTween;
    }
}
