/*
 * Shows a world-space value at a point, fades it and lifts it one unit over one second, then
 * destroys itself.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

public class HitText : MonoBehaviour {
    public TextMeshPro text;

    private void Awake() {
        text = GetComponent<TextMeshPro>();
    }

    public void Text<T>(T t, Vector3 pos, bool special = false) {
        transform.position = pos;
        text.text = t.ToString();
        if(special) text.color = Color.red;
        text.DOFade(0, 1);
        transform.DOMoveY(transform.position.y + 1, 1);
        // Calls the private parameterless Destroy below, by name, after one second.
        Invoke("Destroy", 1);
    }

    private void Destroy() {
        Destroy(gameObject);
    }
}
