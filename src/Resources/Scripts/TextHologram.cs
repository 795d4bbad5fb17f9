/*
 * Title, subtitle and description labels that float above their parent. Awake destroys an
 * unparented hologram; otherwise it finds the three children by name, resets their alpha and text
 * and takes the title from INameable or the parent's name. UpdatePosition eases toward parent +
 * offset, raised 0.5 while displayed. UpdateVisibility fades all three in or out over half a
 * second.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TextHologram : MonoBehaviour
{
    public Vector3 offset = new Vector3(0, 0, 0);
    public TextMeshProUGUI title;
    public TextMeshProUGUI subtitle;
    public TextMeshProUGUI description;
    private float dur = 0.5f;

    private void Awake()
    {
        if (!transform.parent)
        {
            Destroy(gameObject);
            return;
        }
        // Find returns null for a missing child, so each named child must exist or GetComponent
        // throws.
        title = transform.Find("Title").GetComponent<TextMeshProUGUI>();
        subtitle = transform.Find("Subtitle").GetComponent<TextMeshProUGUI>();

        description = transform.Find("Description").GetComponent<TextMeshProUGUI>();
        transform.localPosition = Vector3.zero;
        title.alpha = 0;
        subtitle.alpha = 0;
        description.alpha = 0;
        title.text = GetName();
        subtitle.text = "";
        description.text = "";
    }

    private string GetName()
    {
        if (!transform.parent) return null;
        return transform.GetComponentInParent<INameable>()?.GetName() ?? transform.parent.name;
    }

    public void UpdatePosition(bool shouldDisplay)
    {
        if (!transform.parent) return;
        Vector3 newPosition = transform.parent.position + offset + new Vector3(0, shouldDisplay ? 0.5f : 0, 0);
        transform.position = Vector3.Lerp(transform.position, newPosition, 10 * Time.deltaTime);
    }

    public void UpdateVisibility(bool shouldDisplay)
    {
        // Each call starts new DOTween fades on scaled time.
        title.DOFade(shouldDisplay ? 1 : 0, dur);
        subtitle.DOFade(shouldDisplay ? 1 : 0, dur);
        description.DOFade(shouldDisplay ? 1 : 0, dur);
    }
}
