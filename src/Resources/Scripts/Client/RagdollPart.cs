using UnityEngine;

// A body part of a ragdoll: hands its impacts, and their ends, to the Ragdoll above it.
public class RagdollPart : MonoBehaviour
{
    private void OnCollisionEnter(Collision collision)
    {
        GetComponentInParent<Ragdoll>().Collision(collision, transform);
    }

    private void OnCollisionExit(Collision collision)
    {
        GetComponentInParent<Ragdoll>().CollisionExit(collision, transform);
    }
}
