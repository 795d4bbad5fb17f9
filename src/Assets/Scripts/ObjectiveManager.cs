/*
 * Scene-wide instance that shows the current objective by replacing its label text.
 */
using TMPro;
using UnityEngine;

public class ObjectiveManager : MonoBehaviour
{
    public static ObjectiveManager Instance;

    [SerializeField] TextMeshProUGUI current;

    void Awake()
    {
        Instance = this;
    }

    public void SetObjective(string text)
    {
        current.text = text;
    }
}
