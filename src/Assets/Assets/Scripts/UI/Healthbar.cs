/*
 * Fades the fill, bar and heart images together and resizes the fill horizontally to show a health
 * fraction, using uGUI cross-fades and a DOTween scale tween.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Healthbar : MonoBehaviour {

    [SerializeField] private Image fill;
    [SerializeField] private Image bar;
    [SerializeField] private Image heart;

	private bool showing = false;
	public bool Showing => showing;

    private void Awake() {
        Animate(0f, 0f);
    }

    public void Animate(float a, float t = 0.25f, bool s = false) {
		showing = a > 0f;
        fill.CrossFadeAlpha(a, t, s);
        bar.CrossFadeAlpha(a, t, s);
        heart.CrossFadeAlpha(a, t, s);
    }
    
    public void UpdateHealthbar(float health) {
        // Health is a 0–1 fraction: 0.4 tweens the fill to 40% width over 0.25 s, and values above
        // 1 or below 0 clamp to full or empty.
        fill.rectTransform.DOScale(new Vector3(Mathf.Clamp01(health), 1, 1), 0.25f);
    }
}
