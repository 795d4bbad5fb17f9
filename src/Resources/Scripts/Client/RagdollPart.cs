using UnityEngine;

// A body part of a ragdoll: hands its impacts to the Ragdoll above it.
public class RagdollPart : MonoBehaviour
{
    private void OnCollisionEnter(Collision collision)
    {
        GetComponentInParent<Ragdoll>().Collision(collision, transform);
    }
}
