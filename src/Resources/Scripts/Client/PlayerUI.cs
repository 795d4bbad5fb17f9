/*
 * Runs the player's HUD and death screen. In first person it parents the main canvas to the
 * player's body and the head canvas to the head, both as screen-space overlays; in third person it
 * detaches both as world-space canvases. The death-screen texts are hidden in Awake and fade in on
 * a staggered DOTween timeline in ShowThem. The respawn button becomes clickable only once its
 * label has finished fading. Notifications are spawned as children of this object, and other
 * scripts reach it through Instance, which is set in Awake.
 */
using System;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public class PlayerUI : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI title;
    [SerializeField]
    private TextMeshProUGUI subtitle;
    [SerializeField]
    private Button respawnButton;
    [SerializeField]
    private Notification notificationPrefab;
    [SerializeField]
    private TextMeshProUGUI xpText;
    [SerializeField]
    private TextMeshProUGUI xpTextOnDeathScreen;

    [SerializeField]
    private Canvas headCanvas;
    [SerializeField]
    private Canvas canvas;

    public static PlayerUI Instance;

    private void Awake()
    {
        HideThem();
        Instance = this;
    }

    private void Start()
    {
        // Overwrites the serialized reference with this object's own Canvas, and must run before
        // UpdateFromCameraMode, which reads it.
        canvas = GetComponent<Canvas>();
        UpdateFromCameraMode();
    }

    public void UpdateFromCameraMode()
    {
        // SetParent keeps the world pose by default, so after detaching for third person the
        // canvases stay where they were; only first person resets local offsets below.
        transform.SetParent(Player.Instance.thirdPersonModeEnabled ? null : Player.Instance.body);
        canvas.renderMode = Player.Instance.thirdPersonModeEnabled ? RenderMode.WorldSpace : RenderMode.ScreenSpaceOverlay;

        headCanvas.transform.SetParent(Player.Instance.thirdPersonModeEnabled ? null : Player.Instance.Head);
        headCanvas.renderMode = Player.Instance.thirdPersonModeEnabled ? RenderMode.WorldSpace : RenderMode.ScreenSpaceOverlay;

        if (!Player.Instance.thirdPersonModeEnabled)
        {
            // The body canvas sits half a unit up and one unit ahead of the body, and the head
            // canvas one unit ahead of the head.
            canvas.transform.localPosition = new Vector3(0, 0.5f, 1);
            canvas.transform.localRotation = Quaternion.identity;

            headCanvas.transform.localPosition = new Vector3(0, 0, 1);
            headCanvas.transform.localRotation = Quaternion.identity;
            
        }
        UpdateColliders(canvas);
        UpdateColliders(headCanvas);
    }

    /// <summary>
    /// Turning each enabled collider off and on makes the physics engine re-add it, so it picks up
    /// its new parent and pose; disabled colliders are left as they are.
    /// </summary>
    public static void UpdateColliders(Component c)
    {
        foreach (Collider collider in c.GetComponentsInChildren<Collider>())
        {
            if (collider.enabled)
            {
                collider.enabled = false;
                collider.enabled = true;
            }
        }
    }

    public void ShowThem()
    {
        // SetUpdate(true) runs the fades on unscaled time, so they play even when Time.timeScale
        // is 0. Timeline: title 0–2 s, subtitle 1–3 s, XP text 2–4 s, button image 2–3 s, button
        // label 3–4 s, then the button is enabled.
        title.DOFade(1, 2).SetUpdate(true);
        // This spacing tween has no SetUpdate(true), so it follows scaled time, unlike the fades.
        DOTween.To(delegate (float x) { title.characterSpacing = x; }, title.characterSpacing, 10, 1);
        subtitle.DOFade(1, 2).SetUpdate(true).SetDelay(1);

        // Fills the {0} placeholder written in the death-screen text with the current XP.
        xpTextOnDeathScreen.text = xpTextOnDeathScreen.text.Replace("{0}", Player.Instance.XP.ToString());
        xpTextOnDeathScreen.DOFade(1, 2).SetUpdate(true).SetDelay(2);

        respawnButton.image.DOFade(1, 1).SetUpdate(true).SetDelay(2);
        respawnButton.GetComponentInChildren<TextMeshProUGUI>().DOFade(1, 1).SetUpdate(true).SetDelay(3).OnComplete(delegate ()
        {
            respawnButton.interactable = true;
        });
    }

    /// <summary>
    /// Resets only the three texts to transparent; the respawn button's image, label and
    /// interactable state are not touched here.
    /// </summary>
    public void HideThem()
    {
        title.alpha = 0;
        subtitle.alpha = 0;

        xpTextOnDeathScreen.alpha = 0;
    }

    public void UpdateXP(int xp)
    {
        xpText.text = xp.ToString() + " XP";
    }

    public void Respawn()
    {
        Player.Instance.Respawn();
    }

    /// <summary>
    /// The parameters shadow this class's title and subtitle fields; the assignments below write to
    /// the notification's own texts.
    /// </summary>
    public void SpawnNotification(string title, string subtitle)
    {
        Notification notification = Instantiate(notificationPrefab, transform);
        notification.title.text = title;
        notification.subtitle.text = subtitle;
        notification.Appear();
    }
}
