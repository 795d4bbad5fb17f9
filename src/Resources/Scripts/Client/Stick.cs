/*
 * A melee weapon item. For the local player, Update mirrors the aim button into the hand's
 * covering animation and swings on click; bots swing through IWeapon.Attack. SwingSword only
 * enforces the cooldown, shakes the camera and triggers the "Hit" animation. Damage comes later,
 * when the hand animation raises "SwordHit" and starts HitTheThings. That coroutine damages each
 * entity whose collider overlaps a sphere at the tip, except the holder, and spaces these targets
 * multiHitDelay apart. It plays a swing sound if nothing was damaged.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Stick : Item, IWeapon
{

    private float lastUse;

    /// <summary>
    /// A single instance is reused for every pause between targets; it waits in scaled time.
    /// </summary>
    WaitForSeconds wait = new WaitForSeconds(multiHitDelay);
    private Collider localCol;

    [Header("Camera Shake")]
    [SerializeField]
    private float shakeDuration = 0.25f;
    [SerializeField]
    private float shakeStrength = 50;
    [SerializeField]
    private int shakeVibrato = 10;
    [SerializeField]
    private float shakeRandomness = 90;

    [Header("Sword")]
    [SerializeField]
    private float hitRadius = 2;
    [SerializeField]
    private float cooldown = 0.25f;

    /// <summary>
    /// As a const, this value is fixed at compile time and does not appear in the inspector.
    /// </summary>
    [SerializeField]
    private const float multiHitDelay = 0.1f;
    [SerializeField]
    private Transform tip;

    [Header("Sounds")]
    [SerializeField]
    private AudioClip swingSound;
    [SerializeField]
    private AudioClip hitSound;
    [SerializeField]
    private AudioClip crashSound;
    [SerializeField]
    private AudioClip clashSound;

    public float HitRadius { get => hitRadius; }

    protected override void Awake()
    {
        base.Awake();
        localCol = transform.GetComponent<Collider>();
    }

    protected override void Update()
    {
        base.Update();

        // Bots and dropped sticks skip input, as does every stick while the local player is dead
        // or the game is paused.
        if (bot) return;

        if (!Player.Instance) return;

        if (Player.Instance.died) return;

        if (PauseHandler.Paused) return;

        if (isDropped) return;

        // Set before the click check, so the covering pose follows the aim button even on frames
        // without a swing.
        holder.Hand?.Animator?.SetBool("isCovering", Player.Instance.Input.actions["aim"].IsPressed());
        if (!Player.Instance.Input.actions["click"].WasPressedThisFrame()) return;
        SwingSword();
    }

    void IWeapon.Attack(Entity entity)
    {
        SwingSword();
    }

    public void SwingSword()
    {
        // Uses unscaled time, so slow motion doesn't stretch the cooldown: with 0.25, a swing at
        // 10.0 s blocks further swings until 10.25 s.
        if (Time.unscaledTime < lastUse + cooldown) return;
        lastUse = Time.unscaledTime;
        if (!bot)
        {
            Player.Instance.ShakeCamera(shakeDuration, shakeStrength, shakeVibrato, shakeRandomness, true);
        }
        holder.Hand?.Animator?.SetTrigger("Hit");
    }

    public override void HandAnimationEvent(string eventName)
    {
        base.HandAnimationEvent(eventName);

        switch (eventName)
        {
            case "SwordHit":
                StartCoroutine(HitTheThings());
                break;

            default: break;
        }

    }

    public void BulletHit()
    {
        AudioSource.PlayOneShot(clashSound);
    }

    IEnumerator HitTheThings()
    {
        bool hit = false;
        Collider[] cols = Physics.OverlapSphere(tip.position, hitRadius);
        foreach (Collider col in cols)
        {
            // Skips null colliders, the stick's own collider and objects with zero local scale.
            if (col && col != localCol && col.transform.localScale != Vector3.zero)
            {
                // Searches the collider's object and its children, not its parents.
                Entity entity = col.GetComponentInChildren<Entity>();
                if (entity)
                {
                    if (!holder || entity != holder)
                    {
                        Rigidbody rb = col.GetComponent<Rigidbody>();
                        if (rb && !rb.isKinematic)
                        {
                            // Non-kinematic bodies get a 700 push from the tip and a 300 push from
                            // one unit below their centre, which lifts them.
                            rb.AddExplosionForce(700, tip.position, hitRadius);
                            rb.AddExplosionForce(300, col.transform.position + new Vector3(0, -1, 0), hitRadius);
                        }

                        // Damage is |hitRadius − distance| × 30 + 1–5. With radius 2, a target 1.5
                        // away takes 15 + 1–5; one at 2.5 (possible, since the overlap uses
                        // bounds) also takes 15, because of the absolute value. The result is at
                        // least 1.
                        float dm = Mathf.Abs(-Vector3.Distance(tip.position, col.transform.position) + hitRadius) * 30 + UnityEngine.Random.Range(1f, 5f);
                        bool crit = false;
                        // The critical bonus depends on the local player's touchingGrass, whoever
                        // holds the stick.
                        if (!Player.Instance.touchingGrass)
                        {
                            crit = true;
                            dm += UnityEngine.Random.Range(1f, 5f);
                        }

                        if (dm > 0)
                        {
                            Vector3 hitPosition;
                            // ClosestPoint only supports box, sphere, capsule and convex mesh
                            // colliders; other colliders use their transform position.
                            if (col is BoxCollider || col is SphereCollider || col is CapsuleCollider || col is MeshCollider && (col as MeshCollider).convex)
                            {
                                hitPosition = col.ClosestPoint(tip.position);
                            }
                            else
                            {
                                hitPosition = col.transform.position;
                            }
                            Debug.DrawLine(transform.position, hitPosition, Color.red, 1);
                            if (!bot) Instantiate(PrefabHolder.Instance.hitText).Text(Mathf.RoundToInt(dm), hitPosition, crit);

                            RaycastHit hitInfo;
                            int mask = bot ? -1 : ~LayerMask.GetMask("FirstPersonIgnore", "UI");
                            // Tries an unmasked line from the tip first, then a masked line from
                            // the stick itself; hitInfo places the blood below.
                            bool ok = Physics.Linecast(tip.position, col.bounds.center, out hitInfo);
                            if (!ok)
                            {
                                ok = Physics.Linecast(transform.position, col.bounds.center, out hitInfo, mask);
                            }

                            // Blood appears only on living NPCs and players and is parented to the
                            // hit collider, so it moves with it.
                            if (!entity.died && (entity is NPC || entity is Player))
                            {
                                Instantiate(PrefabHolder.Instance.bloodParticles, hitInfo.point, Quaternion.LookRotation(hitInfo.normal)).transform.SetParent(col.transform);
                            }

                            Debug.DrawLine(tip.position, col.bounds.center, Color.magenta, 3);
                            Debug.Log(hitInfo);
                            entity.TakeDamage(dm, holder);
                            AudioSource.PlayOneShot(hitSound);
                            hit = true;
                        }
                        // The pause follows each qualifying entity, so three targets are hit at 0,
                        // 0.1 and 0.2 s.
                        yield return wait;
                    }
                }
            }
        }

        if (!hit)
        {
            AudioSource.PlayOneShot(swingSound);
        }
        yield return null;
    }

    private void OnDrawGizmos()
    {
        Gizmos.DrawWireSphere(tip.position, hitRadius);
    }
}
