/*
 * A generic singleton base: the first instance to run Awake becomes Instance, later ones destroy
 * their whole GameObject, and quitting clears it.
 */
using UnityEngine;

public class SingleInstance<T> : MonoBehaviour where T : MonoBehaviour
{
    public static T Instance { get; private set; }

    protected virtual void Awake()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this as T;
    }

    protected virtual void OnApplicationQuit()
    {
        Instance = null;
        Destroy(gameObject);
    }
}
