/*
 * A floating name tag with a health bar. It destroys itself when it has no parent. The name comes
 * from an INameable on this object or a parent, falling back to the parent's name. UpdatePosition,
 * called by the owner each frame, eases the text height (70 with the health bar showing, 20
 * without), its alpha and the tag's position toward parent + offset.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TagHologram : MonoBehaviour
{
    public Vector3 offset = new Vector3(0, 0, 0);
    public TextMeshProUGUI text;
    public Healthbar healthBar;

    public bool shouldDisplayText;

    private void Awake()
    {
        if (!transform.parent)
        {
            Destroy(gameObject);
            return;
        }
        text = transform.Find("Text").GetComponent<TextMeshProUGUI>();
        text.alpha = 0;
        text.text = GetName();
    }

    private void Start()
    {
        healthBar = GetComponentInChildren<Healthbar>();
        transform.localPosition = offset;
    }

    private string GetName()
    {
        if (!transform.parent) return null;
        // GetComponentInParent checks this object first, then each ancestor.
        return transform.GetComponentInParent<INameable>()?.GetName() ?? transform.parent.name;
    }

    public void UpdatePosition()
    {
        Vector2 newAncoredPosition = new Vector2(0, healthBar.Showing ? 70 : 20);
        // A factor of 10 × deltaTime closes about 16% of the gap per frame at 60 fps, giving an
        // exponential ease.
        text.rectTransform.anchoredPosition = Vector2.Lerp(text.rectTransform.anchoredPosition, newAncoredPosition, 10 * Time.deltaTime);
        text.alpha = Mathf.Lerp(text.alpha, shouldDisplayText ? 1 : 0, 10 * Time.deltaTime);

        if (!transform.parent) return;
        Vector3 newPosition = transform.parent.position + offset;
        transform.position = Vector3.Lerp(transform.position, newPosition, 10 * Time.deltaTime);
    }
}
