/*
 * A scene-wide registry of prefabs, particle systems, a light, an audio source and audio clips
 * assigned in the inspector. Other scripts reach it through the static Instance, for example Stick
 * for hit text and blood particles. Each Awake overwrites Instance, so the last one to wake wins.
 */
using UnityEngine;

public class PrefabHolder : MonoBehaviour
{

    public static PrefabHolder Instance;

    [Header("Prefabs")]
    public Healthbar healthbarPrefab;
    public TextHologram textHologramPrefab;
    public TagHologram tagHologram;
    public HitText hitText;
    public HealthPoint healthPoint;
    public Bullet bullet;
    public Rigidbody cartridge;

    [Header("Particles")]
    public ParticleSystem muzzleFlashParticles;
    public ParticleSystem impactParticles;
    public ParticleSystem explosionParticles;
    public ParticleSystem damageParticles;
    public ParticleSystem bloodParticles;

    [Header("Random")]
    public Light muzzleFlashLight;

    public AudioSource explosionObject;

    [Header("Sounds")]
    public AudioClip throwSound;
    public AudioClip grabSound;
    public AudioClip[] eatSounds;

    [Header("Weapon Sounds")]
    public AudioClip fireSound;
    public AudioClip reloadSound;
    public AudioClip triggerSound;
    public AudioClip hitSound;
    public AudioClip criticalSound;
    public AudioClip killSound;

    private void Awake()
    {
        Instance = this;
    }
}
