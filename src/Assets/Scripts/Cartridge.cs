/*
 * Spent casing that plays its sound on its first collision only and, if destroy is set, removes
 * itself five seconds later.
 */
using UnityEngine;

public class Cartridge : MonoBehaviour
{
    public bool destroy = true;

    bool done;
    AudioSource source;

    void Awake()
    {
        this.source = GetComponent<AudioSource>();
    }

    void OnCollisionEnter(Collision collision)
    {
        if (done)
        {
            return;
        }

        done = true;
        source.Play();

        if (destroy)
        {
            Destroy(gameObject, 5);
        }
    }
}
