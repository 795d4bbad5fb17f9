/*
 * Held throwable driven by the player's click. Pressing sets the throw pose, frees the secure body
 * and starts a fuse that calls Explode after explodeTime. Releasing the click drops the grenade.
 * Grenades held by a bot, or already dropped, ignore input.
 */
using UnityEngine;

public class Grenade : Item
{
    [SerializeField] Rigidbody secure;
    [SerializeField] float explodeTime = 3;
    public bool dropped;
    ExplosiveEntity explosive;

    protected override void Awake()
    {
        base.Awake();
        
        explosive = GetComponent<ExplosiveEntity>();
        onDrop += OnDrop;
    }

    protected override void Update()
    {
        base.Update();

        if (bot)
        {
            return;
        }

        if (isDropped)
        {
            return;
        }

        if (Player.Instance.Input.actions["click"].WasPressedThisFrame())
        {
            holder.Hand?.Animator?.SetBool("isHoldingThrowable", true);
            Activate();
        }

        if (Player.Instance.Input.actions["click"].WasReleasedThisFrame())
        {
            Drop();
        }
    }

    void Activate()
    {
        // Unparents the secure body and hands it to physics so it falls away; it is removed after
        // five seconds.
        secure.transform.parent = null;
        secure.isKinematic = false;
        Destroy(secure.gameObject, 5);
        Invoke("Explode", explodeTime);
    }

    /// <summary>
    /// Clears the throw pose once the item leaves the hand.
    /// </summary>
    void OnDrop()
    {
        holder.Hand.Animator.SetBool("isHoldingThrowable", false);
    }

    public void Explode()
    {
        explosive.Explode();
    }
}
