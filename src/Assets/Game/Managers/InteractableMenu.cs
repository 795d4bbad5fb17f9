using UnityEngine;
using UnityEngine.EventSystems;

// The pause canvas (Player.InteractableMenu): PauseHandler resets it once the canvas has shrunk.
public class InteractableMenu : MonoBehaviour {
  public static InteractableMenu Instance;

  private void Awake() {
    Instance = this;
  }

  public void Reset() {
    EventSystem.current.SetSelectedGameObject(null);
  }
}
