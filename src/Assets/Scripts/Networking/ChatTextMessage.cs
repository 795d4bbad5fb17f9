using UnityEngine;
using TMPro;


/// <summary>
/// Runs in the editor too, so references resolve outside Play.
/// </summary>
[ExecuteInEditMode]
public class ChatTextMessage : MonoBehaviour
{
    public TextMeshProUGUI text;
    public RectTransform rect;

    void Awake()
    {
        // Looks up only the references not assigned in the inspector.
        if (this.text == null)
        {
            this.text = GetComponent<TextMeshProUGUI>();
        }

        if (this.rect == null)
        {
            this.rect = GetComponent<RectTransform>();
        }
    }

    public void SetMessage(string msg)
    {
        // An empty message leaves the previous text in place.
        if (string.IsNullOrEmpty(msg))
        {
            return;
        }

        this.text.text = msg;
        // Height follows the text. Position is raised by half the height, so 40 tall gives y = 20.
        this.rect.sizeDelta = new Vector2(0, this.text.preferredHeight);
        this.rect.anchoredPosition = new Vector2(0, this.rect.sizeDelta.y / 2);
    }
}
