/*
 * Entity that explodes when it dies or when Explode is called. The explosion briefly changes game
 * time, pushes and damages each Entity whose collider overlaps hitRadius, spawns the explosion
 * prefab, and destroys this object. A rigidbody that hits it deals speed times mass as damage, so
 * a hard impact can set it off.
 */
using UnityEngine;
using DG.Tweening;

public class ExplosiveEntity : Entity
{
    private Collider localCol;

    [SerializeField] float hitRadius = 5;
    public override void Awake()
    {
        base.Awake();
        localCol = GetComponent<Collider>();
    }

    public override void Died()
    {
        base.Died();
        Explode();
    }

    public void Explode()
    {
        TimeHandler.Instance.TweenTimeScale(.1f, .1f);
        TimeHandler.Instance.TweenTimeScale(1, 1).SetDelay(1);

        foreach (Collider col in Physics.OverlapSphere(transform.position, hitRadius))
        {
            // Skips this object's own collider and any collider scaled to zero.
            if (!col || col == localCol || col.transform.localScale == Vector3.zero)
            {
                continue;
            }

            var ent = col.GetComponentInChildren<Entity>();

            if (!ent)
            {
                continue;
            }

            Rigidbody rb = col.GetComponent<Rigidbody>();

            if (rb && !rb.isKinematic)
            {
                rb.AddExplosionForce(10, transform.position, hitRadius, 10, ForceMode.VelocityChange);
            }

            // Damage falls off linearly at 30 per unit of depth inside the radius; for example, 2
            // units away with a radius of 5 gives (5 - 2) * 30 = 90.
            var damage = Mathf.Abs(-Vector3.Distance(transform.position, col.transform.position) + hitRadius) * 30;
            if (damage <= 0)
            {
                return;
            }

            ent.TakeDamage(damage, this);
        }

        Instantiate(PrefabHolder.Instance.explosionObject, transform.position, Quaternion.identity);
        Destroy(gameObject);
    }

    void OnCollisionEnter(Collision collision)
    {
        if (!AudioSource)
        {
            return;
        }

        var rb = collision.rigidbody;
        if (!rb)
        {
            return;
        }

        var mag = rb.velocity.magnitude;
        if (mag <= 0)
        {
            return;
        }

        // For example, a 2 kg body moving at 10 m/s deals 20 damage, with no attacker recorded.
        TakeDamage(mag * rb.mass);
        AudioSource.PlayOneShot(RandomHitSound());
    }

    void OnDrawGizmos()
    {
        Gizmos.DrawWireSphere(transform.position, hitRadius);
    }
}
