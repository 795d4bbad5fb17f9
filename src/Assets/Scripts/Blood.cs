/*
 * Bleeds the parent Entity for a limited time: every frame it pushes the parent Rigidbody, and
 * every damageRate seconds it subtracts damageFactor from Health through the setter. Died stops
 * the particles and detaches this object from its host.
 */
using UnityEngine;

public class Blood : MonoBehaviour
{
    ParticleSystem particles;
    Entity entity;
    Rigidbody rb;
    float lastDamage;

    [SerializeField] float damageDuration;
    [SerializeField] float damageRate;
    [SerializeField] float damageFactor;

    void Start()
    {
        this.entity = GetComponentInParent<Entity>();
        this.particles = GetComponent<ParticleSystem>();
        // Removes only this component after damageDuration. The GameObject and its particles are
        // left in place once the damage stops.
        Destroy(this, damageDuration);
        rb = GetComponentInParent<Rigidbody>();
    }

    void Update()
    {
        if (rb != null)
        {
            rb.AddForceAtPosition(Vector3.one * 10, transform.position);
        }

        if (Time.time < lastDamage + damageRate)
        {
            return;
        }

        lastDamage = Time.time;

        if (entity)
        {
            entity.Health -= damageFactor;
        }
    }

    public void Died()
    {
        this.particles?.Stop();
        transform.SetParent(null);
    }
}
