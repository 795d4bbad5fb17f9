/*
 * Fades the title and subtitle in over half a second, starts fading them out three seconds after
 * Appear, then destroys the object once that half-second fade ends.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

public class Notification : MonoBehaviour
{
    public TextMeshProUGUI title;
    public TextMeshProUGUI subtitle;

    public void Appear()
    {
        title.alpha = 0;
        subtitle.alpha = 0;
        title.DOFade(1, 0.5f);
        subtitle.DOFade(1, 0.5f);
        Invoke("Disappear", 3);
    }

    private void Disappear()
    {
        title.DOFade(0, 0.5f);
        subtitle.DOFade(0, 0.5f);
        Invoke("Destroy", 0.5f);
    }

    private void Destroy()
    {
        Destroy(gameObject);
    }
}
