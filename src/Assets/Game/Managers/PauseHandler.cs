/*
 * Pauses and resumes play by showing or hiding the player's menu canvas and, unless the call is
 * soft, tweening the time scale and color-grading saturation. The static paused flag is the shared
 * state, and PauseStatusChanged fires each time it flips. The canvas comes from the
 * Player.PlayerSpawned subscription made in Awake. Pause and Resume return false when there is no
 * canvas or player, or when the requested state already holds. Non-soft calls also fail within one
 * second of the last successful call.
 */
using System;

using DG.Tweening;

using UnityEngine;
using UnityEngine.InputSystem.UI;
using UnityEngine.Rendering.PostProcessing;

public class PauseHandler : MonoBehaviour {
  /// <summary>
  /// Static, so Paused can be read without going through Instance.
  /// </summary>
  private static bool paused = false;
  
  public static bool Paused => paused;
  [SerializeField]
  private Canvas canvas;
  public static PauseHandler Instance;
  
  /// <summary>
  /// Handler for Player.PlayerSpawned. It replaces the serialized canvas with the spawned player's
  /// menu.
  /// </summary>
  public void PlayerSpawned(Player player) {
    canvas = player.InteractableMenu;
  }

  [SerializeField]
  private PostProcessVolume volume;
  private ColorGrading color;
  
  private void Awake() {
    Instance = this;
    Player.PlayerSpawned += PlayerSpawned;
    
    // Pause == - Saturation
    
    if (volume) {
      color = volume.profile.GetSetting<ColorGrading>();
    }
  }
  
  /// <summary>
  /// Holds unscaled time, so the cooldown keeps counting while timeScale is 0.
  /// </summary>
  private float lastAction = 0;
  public float LastAction => lastAction;

  public event Action PauseStatusChanged;
  
  // Prevent spamming
  public bool Pause(bool soft = false) {
    if (!canvas || !Player.Instance) {
      return false;
    }

    if (paused) {
      return false;
    }
    
    if (!soft) {
      // Example: after a resume at 10.0s, a non-soft Pause at 10.8s returns false, while one at
      // 11.1s succeeds.
      if (Time.unscaledTime <= lastAction + 1f) {
        return false;
      }
    }

    lastAction = Time.unscaledTime;

    paused = true;
    // Listeners run before the menu and tweens start, and Player uses this call to leave third
    // person.
    PauseStatusChanged?.Invoke();
    
    Player.Instance.Paused();
    canvas.enabled = true;
    
    // SetUpdate(true) runs the tween on unscaled time, so it still plays as timeScale falls to 0.
    canvas.transform.DOScale(Vector3.one * 0.01f, 0.5f)
      .SetUpdate(true);

    if (!soft) {
      DOTween.To(x => {
        Time.timeScale = x;
      }, Time.timeScale, 0, 1f).SetUpdate(true);
      
      DOTween.To(x => {
        color.saturation.value = x;
      }, color.saturation.value, -100, 1f).SetUpdate(true);
    }
    
    return true;
  }

  public bool Resume(bool soft = false) {
    if (!canvas || !Player.Instance) {
      return false;
    }

    if (!paused) {
      return false;
    }
    
    if (!soft) {
      if (Time.unscaledTime <= lastAction + 1f) {
        return false;
      }
    }

    lastAction = Time.unscaledTime;

    paused = false;
    PauseStatusChanged?.Invoke();
    
    canvas.transform.DOScale(Vector3.zero, 0.5f)
      .OnComplete(() => {
        // The menu is reset and hidden only after the shrink tween completes.
        InteractableMenu.Instance.Reset();
        canvas.enabled = false;
      })
      .SetUpdate(true);

    if (!soft) {
      Cursor.visible = false;
      Cursor.lockState = CursorLockMode.Locked;

      DOTween.To(x => {
        Time.timeScale = x;
      }, Time.timeScale, 1, 1f).SetUpdate(true);
      
      DOTween.To(x => {
        color.saturation.value = x;
      }, color.saturation.value, 0, 1f).SetUpdate(true);
    }
    
    return true;
  }
}
