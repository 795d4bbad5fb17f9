/*
 * Switches a character between animation and physics. With ragdoll on, the Animator is disabled
 * and every Rigidbody on this object and its children becomes non-kinematic; with it off, the
 * reverse. Impact callbacks, passed the hit part, play an impact sound whose volume depends on the
 * impulse. Further contacts with the same object are ignored until that object's contact exits.
 */
using UnityEngine;

public class Ragdoll : MonoBehaviour
{

    private bool ragdoll;

    private AudioSource source;
    private Animator animator;

    private Transform lastImpactTransform;
    
    private void Awake()
    {
        source = GetComponentInChildren<AudioSource>();
        animator = GetComponent<Animator>();
        // Starts every character animated, with its bodies kinematic.
        ToggleRagdoll(false);
    }

    public void ToggleRagdoll()
    {
        ToggleRagdoll(!ragdoll);
    }

    public void ToggleRagdoll(bool toggle)
    {
        animator.enabled = !toggle;
        ragdoll = toggle;
        // GetComponentsInChildren includes this object's own transform.
        foreach (Transform t in GetComponentsInChildren<Transform>())
        {
            Rigidbody r = t.GetComponent<Rigidbody>();
            if (r)
            {
                r.isKinematic = !toggle;
            }
        }
    }

    public void Collision(Collision collision, Transform part)
    {
        if (lastImpactTransform == collision.transform) return;
        Debug.Log("Impact: " + part.name + " - " + collision.transform.name);
        if (ragdoll && source)
        {
            lastImpactTransform = collision.transform;
            // Volume is impulse / 5, clamped to 0.25–0.75: an impulse of 2 gives 0.4, 10 gives
            // 0.75, 0.5 gives 0.25.
            source.volume = Mathf.Clamp(collision.impulse.magnitude / 5, 0.25f, 0.75f);
            source.Play();
        }
    }

    public void CollisionExit(Collision collision, Transform part)
    {
        if(lastImpactTransform == collision.transform)
        {
            lastImpactTransform = null;
        }
    }
}
