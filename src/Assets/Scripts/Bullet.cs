/*
 * Projectile launched along its up axis. Its first collision with anything other than the shooting
 * gun's body is passed to the gun, and then the bullet destroys itself.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
    public float speed = 20;
    public Vector3 origin;
    public Gun gun;

    Rigidbody rb;
    bool impacted;

    void Awake()
    {
        this.rb = GetComponent<Rigidbody>();
    }

    void Start()
    {
        this.origin = transform.position;
        this.rb.velocity = transform.up * speed;
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.rigidbody == gun.Rigidbody)
        {
            return;
        }

        if (impacted)
        {
            return;
        }

        // Destroy is deferred, so more contacts can arrive in the same step; this flag limits the
        // gun to a single impact.
        impacted = true;

        this.gun.ApplyImpact(origin, collision);
        Destroy(gameObject);
    }
}
