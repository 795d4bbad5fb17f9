/*
 * Base for damageable objects with health, a nametag healthbar, hit and death sounds, and drops.
 * Every health change goes through the Health setter. The setter detects the first fall to zero or
 * below, calls the virtual Died once, and refreshes the healthbar. TakeDamage and Heal build on
 * the setter, Damaged plays hit sounds for subclasses to extend, and Update can regenerate health.
 * Start must run before any health change, because the healthbar refresh reads the nametag that
 * Start creates.
 */
using DG.Tweening;
using UnityEngine;
using TMPro;
using UnityEngine.Events;
using System;
using Unity.Netcode;
using UnityEngine.AI;
using Cinemachine;

public abstract class Entity : MonoBehaviour
{
    [SerializeField] Hand hand;
    [SerializeField] Transform head;

	[SerializeField] float health = 100;
    [SerializeField] float maxHealth = 100;

    Entity lastEntityThatHitThisEntity;

    public bool gainHealthOverTime;
    public float gainHealOverTimeFactor = 5;
    float lastHealthGainTime;
    public bool died;
    public Action onDied;
    TagHologram nametag;

    AudioSource source;
    [SerializeField] AudioClip[] hitSounds;
    [SerializeField] AudioClip deathSound;

    [SerializeField] Transform[] drops;
    [SerializeField] Vector3 nametagOffset = Vector3.zero;
    
    public Hand Hand => hand;
    public Transform Head => head;

    /// <summary>
    /// Forwards an animation event name to every Item under the hand, so hand animations can drive
    /// held items.
    /// </summary>
    public void HandAnimationEvent(string eventName)
    {
        foreach (var m in hand.GetComponentsInChildren<Item>())
        {
            m.HandAnimationEvent(eventName);
        }
    }

    public float Health
    {
        get => health;
        set 
        {
            // The setter never clears died once it is true, so Died runs at most once even if
            // health is raised again later.
            health = value; 

            if (!died)
            {
                died = Health <= 0;
                if (died) Died();
            }

            UpdateHealthbar();
        }
    }

    public float MaxHealth => maxHealth;
    public TagHologram Nametag => nametag;

    public AudioSource AudioSource => source;
    public AudioClip[] HitSounds => hitSounds;

    public AudioClip RandomHitSound()
    {
        if (hitSounds.Length == 0)
        {
            return null;
        }
        
        return hitSounds[UnityEngine.Random.Range(0, hitSounds.Length)];
    }

	public virtual void Awake()
    {
		// Makes sure an AudioSource exists so hit and death sounds have something to play through.
		if (!TryGetComponent(out source))
        {
			source = gameObject.AddComponent<AudioSource>();
        }
	}

	public virtual void Start()
    {
        // The offset is set and the bar refreshed right after the nametag is created, before any
        // health change can reach UpdateHealthbar.
        this.nametag = Instantiate(PrefabHolder.Instance.tagHologram, this.head ?? transform);
        this.nametag.offset = nametagOffset;
        UpdateHealthbar();
	}

	public virtual void Update()
    {
        if (died)
        {
            return;
        }

        if (!gainHealthOverTime)
        {
            return;
        }

        if (health >= maxHealth)
        {
            return;
        }

        // Every half second, adds a random amount between 1 and gainHealOverTimeFactor (1 to 5 by
        // default) through the setter.
        if (Time.time > lastHealthGainTime + .5f)
        {
            lastHealthGainTime = Time.time;
            Health += UnityEngine.Random.Range(1, gainHealOverTimeFactor);
        }
    }

    /// <summary>
    /// Returns a world-space height for t. A child named "height" is used first. Otherwise it takes
    /// the vertical centre of the first collider found on t, then its parents, then its children.
    /// With no collider it returns 1.75.
    /// </summary>
    public static float GetY(Transform t)
    {
        var heightAnchor = t.Find("height");

        if (heightAnchor)
        {
            return heightAnchor.position.y;
        }

        var collider = t.GetComponent<Collider>();

        if (!collider)
        {
            collider = t.GetComponentInParent<Collider>();
        }

        if (!collider)
        {
            collider = t.GetComponentInChildren<Collider>();
        }

        if (!collider)
        {
            return 1.75f;
        }

        // Bounds are in world space, so a collider spanning y 0 to 2 gives 1.
        var y = collider.bounds.min.y + collider.bounds.size.y / 2f;

        Debug.DrawLine(t.position, t.position + new Vector3(0, y, 0), Color.red, 1);

        return y;
    }

    void UpdateHealthbar()
    {
        var healthbar = nametag.healthBar;

        if (healthbar == null)
        {
            return;
        }

        // Passes 1 while below max health and 0 at full health, then the fill fraction; for
        // example, 40 of 100 gives 0.4.
        healthbar.Animate(Health < this.MaxHealth ? 1 : 0, .25f);
        healthbar.UpdateHealthbar(Health / maxHealth);
    }

    public bool Heal(float health)
    {
        return this.Heal(health, null);
    }

    /// <summary>
    /// Adds health and then clamps it to MaxHealth, both through the setter. It returns false when
    /// the cap was exceeded; for example, 90 + 20 with a max of 100 ends at 100 and returns false.
    /// </summary>
    public bool Heal(float health, Entity entity)
    {
        this.Health += health;

        if (this.Health > this.MaxHealth)
        {
            this.Health = this.MaxHealth;
            return false;
        }

        return true;
    }

    /// <summary>
    /// Does nothing to an entity that is already dead. With an attacker, Damaged runs and the
    /// attacker is recorded before health drops. onDied fires only on the hit that kills. Returns
    /// whether the entity is now dead.
    /// </summary>
    public bool TakeDamage(float dm, Entity entity = null)
    {
		if (died)
        {
            return false;
        }

        if (entity != null)
        {
            Damaged(dm, entity);
            lastEntityThatHitThisEntity = entity;
        }

		Health -= dm;

        if (died)
        {
            this.onDied?.Invoke();
        }

		return died;
    }

    /// <summary>
    /// The attacker overload falls through to the plain one, so subclasses can override either.
    /// </summary>
    public virtual void Damaged(float dm, Entity entity)
    {
        Damaged(dm);
    }

    public virtual void Damaged(float dm)
    {
        if (!source)
        {
            return;
        }

        this.source.PlayOneShot(RandomHitSound());
    }

    /// <summary>
    /// Plays the death sound, stops and detaches any child Blood, and spawns each drop 1 unit up,
    /// pushed outward from a point 1 unit below.
    /// </summary>
    public virtual void Died()
    {
        if (source && deathSound)
        {
            source.PlayOneShot(deathSound);
        }

		GetComponentInChildren<Blood>()?.Died();

		foreach (var drop in drops)
        {
            var clone = Instantiate(drop, transform.position + new Vector3(0, 1, 0), Quaternion.identity);

            if (clone.TryGetComponent(out Rigidbody rb))
            {
                rb.AddExplosionForce(5, transform.position + new Vector3(0, -1, 0), 5);
            }
        }
	}
}
