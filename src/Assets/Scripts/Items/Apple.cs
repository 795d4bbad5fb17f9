/*
 * Consumable that, on each use, plays a random eat sound and heals its holder by health. It
 * destroys itself after maxUses uses, which is two with the defaults.
 */
using UnityEngine;

public class Apple : Item
{
    [SerializeField] float health = 20;
    [SerializeField] int maxUses = 2;

    public int uses = 0;

    protected override void Awake()
    {
        base.Awake();

        this.onUse += OnUse;
    }

    void OnUse()
    {
        this.AudioSource.PlayOneShot(PrefabHolder.Instance.eatSounds[Random.Range(0, PrefabHolder.Instance.eatSounds.Length)]);
        this.holder.Heal(this.health);
        uses++;
        if (uses >= maxUses)
        {
            Destroy(this.gameObject);
        }
    }
}
