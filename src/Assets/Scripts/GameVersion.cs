/*
 * Writes "Version " plus the application version into its TextMeshPro label, even in edit mode.
 */
using UnityEngine;
using TMPro;

[ExecuteInEditMode]
public class GameVersion : MonoBehaviour
{
    TextMeshPro text;

    void Awake()
    {
        this.text = GetComponent<TextMeshPro>();
    }

    void Start()
    {
        this.text.text = "Version " + Application.version;
    }
}
