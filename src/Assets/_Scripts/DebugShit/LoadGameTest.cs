/*
 * Loads the scene at the inspector-set build index when the object starts.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadGameTest : MonoBehaviour
{
    [SerializeField] int number;


    void Start()
    {
        SceneManager.LoadScene(number);
    }
}
