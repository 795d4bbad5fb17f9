/*
 * Gives implementers a default Explode that pushes the rigidbodies of nearby entity objects away
 * from a given centre using Unity's explosion force.
 */
using DG.Tweening;
using UnityEngine;

internal interface IExplodable {
    public void Explode(Transform transform, float hitRadius) {
        Collider[] colliders = Physics.OverlapSphere(transform.position, hitRadius);
        foreach(Collider hit in colliders) {
            // Skips the exploding transform itself, zero-scaled objects and any collider with no
            // Entity on it or its children.
            if(!hit || hit.transform == transform || hit.transform.localScale == Vector3.zero || !hit.GetComponentInChildren<Entity>()) continue;
            
            Rigidbody rb = hit.GetComponent<Rigidbody>();
            if(rb && !rb.isKinematic) {
                rb.AddExplosionForce(700f, transform.position, hitRadius);
                // A second, weaker force centred one unit below the hit object adds lift.
                rb.AddExplosionForce(300f, hit.transform.position + new Vector3(0, -1, 0), hitRadius);
            }
            var dist = -Vector3.Distance(transform.position, hit.transform.position) + hitRadius;
            var modifier = Mathf.Abs(dist) * 30;
            if(modifier <= 0) return;
        }
    }
}
