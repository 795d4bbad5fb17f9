/*
 * Single chat panel: a duplicate instance destroys its object, and the panel starts scaled to
 * zero. UpdateChat toggles or sets visibility with a quick scale tween and locks input while
 * hidden; a player's death closes the panel. While the panel is shown, the input field keeps
 * focus. Submitting non-empty text clears the field and adds a message.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;
using Unity.Netcode;

public class ChatHandler : MonoBehaviour
{
    public static ChatHandler Instance;

    [SerializeField] TMP_InputField inputField;
    [SerializeField] Transform messagesContainer;
    [SerializeField] ChatTextMessage chatMessage;

    bool showingChat;
    public bool ShowingChat => showingChat;

    void Awake()
    {
        if (Instance)
        {
            Destroy(this.gameObject);
            return;
        }

        Instance = this;

        this.transform.localScale = Vector3.zero;
    }

    void Start()
    {
        Player.PlayerDied += PlayerDied;
        inputField.onEndEdit.AddListener(Sumbit);
    }

    void Update()
    {
        if (showingChat)
        {
            inputField.Select();
        }
    }

    void Sumbit(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return;
        }

        inputField.text = "";
        var message = Instantiate(chatMessage, messagesContainer);
        message.SetMessage(text);

        // Stacks messages: the new one sits at the bottom and every earlier one moves up by its
        // height, so a 30-unit message lifts all older ones by 30.
        for (var i = 0; i < messagesContainer.childCount; i++)
        {
            var msg = messagesContainer.GetChild(i).GetComponent<TextMeshProUGUI>();

            if (msg == message.text)
            {
                continue;
            }

            msg.rectTransform.anchoredPosition += new Vector2(0, message.rect.sizeDelta.y);
        }
    }

    void PlayerDied(Player player)
    {
        UpdateChat(false);
    }

    public bool UpdateChat()
    {
        return this.UpdateChat(!showingChat);
    }

    public bool UpdateChat(bool show)
    {
        // Returns false when the panel is already in the requested state, and true when it
        // changed.
        if (showingChat == show)
        {
            return false;
        }

        showingChat = show;
        inputField.interactable = show;

        transform.DOScale(show ? Vector3.one : Vector3.zero, .1f);
        return true;
    }
}
