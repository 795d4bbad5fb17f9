/*
 * Each frame, toggles the speaker object whenever the debug disco action is pressed.
 */
using UnityEngine;

public class SpeakerToggler : MonoBehaviour
{
    [SerializeField] private Speaker speaker;

    private void Update()
    {
        if (Player.Instance.Input.actions["debug.disco"].WasPressedThisFrame())
            speaker.gameObject.SetActive(!speaker.gameObject.activeInHierarchy);
    }
}
