/*
 * A held firearm driven each frame by player input, or by IWeapon.Attack for bots. Each shot
 * spends a round, ejects a casing, flashes the muzzle and spawns a Bullet aimed by a raycast from
 * the tip. ApplyImpact handles what that bullet hits: it spawns particles and deals randomized
 * damage, and for player shots it floats a coloured damage number. A reload is a one-second
 * coroutine whose timestamp tag lets an interrupted reload skip the refill.
 */
using System.Collections;
using DG.Tweening;
using JetBrains.Annotations;
using TMPro;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.UI;

public class Gun : Item, IWeapon {
    
    [Header("Definitions")]
    private HitText hitText;
    public Transform cartridgePos;
    public Transform magazine;
    
    [Header("Text")]
    public TextMeshPro gunAmmoText;
    private TextMeshPro fireModeText;
    
    [Header("Settings")]
    public LayerMask layerMask;
    public FireMode fireMode = FireMode.Semi;
    private int burstCount = 0;
    public int bursts = 3;
    public float fireRate = 0.1f;
    public int maxAmmo = 30;
    public int ammo;
    public bool aimingEnabled = true;
    public float damage = 10f;

    private bool isAiming;
    
    public bool reloading = false;
    private float reloadingTag = 0f;
    private float nextTimeToFire = 0f;

    private Animator gunAnimator;

    private Transform gunTip;
    
    private Rigidbody rigidbody;
    public Rigidbody Rigidbody => rigidbody;

    private UnityEngine.InputSystem.PlayerInput input;

    protected override void Awake() {
        base.Awake();
        // Hooks the base Item's drop and pick-up events so the ammo text and any running reload
        // follow the gun's ownership.
        onDrop += Drop;
        onPickUp += PickUp;
        gunTip = transform.Find("tip");
        gunAnimator = GetComponent<Animator>();
        rigidbody = GetComponent<Rigidbody>();
        if(gunAmmoText)
            fireModeText = gunAmmoText.transform.Find("mode").GetComponent<TextMeshPro>();
        UpdateAmmoText();
    }

    protected override void Start() {
        base.Start();
        hitText = PrefabHolder.Instance.hitText;
    }

    protected override void Update() {
        base.Update();

        // Everything below handles player input, so bots skip it, as does a missing, paused, dead
        // or empty-handed player.
        if(bot || !Player.Instance) return;
        if(PauseHandler.Paused) return;
        if(Player.Instance.Health <= 0) return;
        if(isDropped) return;
        if(!holder.Hand) return;
        if(!input) input = Player.Instance.Input;

        isAiming = input.actions["aim"].IsPressed() && aimingEnabled && !reloading;
        holder.Hand.Animator.SetBool("isAiming", isAiming);
        // Eases the camera field of view 5% per frame toward 50 while aiming and toward 90
        // otherwise.
        Player.Instance.firstPersonCamera.fieldOfView = Mathf.Lerp(Player.Instance.firstPersonCamera.fieldOfView, isAiming ? 50 : 90, 0.05f);

        if(input.actions["click"].WasPressedThisFrame()) {
            if (ammo <= 0) {
                if(AudioSource) AudioSource.PlayOneShot(PrefabHolder.Instance.triggerSound);
            } else {
                // This return leaves Update entirely, so the rotation smoothing below is also
                // skipped for that frame.
                if(Time.time < nextTimeToFire) return;
                handleFire();
            }
        } else if (input.actions["click"].IsPressed() &&
                (fireMode == FireMode.Auto || (fireMode == FireMode.Burst && burstCount < bursts)) && ammo > 0) {
            // With bursts = 3, the press fires shot one and holding fires two more at fireRate
            // spacing. After that, burstCount blocks further shots until a release resets it.
            if(Time.time < nextTimeToFire) return;
            handleFire();
        } else if (input.actions["click"].WasReleasedThisFrame()) {
            if(fireMode == FireMode.Burst) {
                burstCount = 0;
            }
        } else if (input.actions["reload"].WasPressedThisFrame()) {
            if(ammo >= maxAmmo) return;
            if(reloading) return;
            Reload();
        } else if (input.actions["changemode"].WasPressedThisFrame()) {
            fireMode = GetNextFireMode();
            if(AudioSource) AudioSource.PlayOneShot(PrefabHolder.Instance.triggerSound);
            UpdateAmmoText();
        }

        // While aiming, or still inside the cooldown after a shot, the gun turns toward the
        // camera's forward. Otherwise it eases back to its default local rotation, 10% per frame.
        if(isAiming || Time.time < nextTimeToFire) {
            transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(Camera.main.transform.forward) * Quaternion.Euler(DefaultRotation), 0.1f);
        } else transform.localRotation = Quaternion.Lerp(transform.localRotation, Quaternion.Euler(DefaultRotation), 0.1f);
    }

    /// <summary>
    /// Bot entry point: an empty gun starts a reload instead of firing, and handleFire still
    /// enforces the fire-rate cooldown.
    /// </summary>
    void IWeapon.Attack(Entity entity) {
        if(ammo <= 0) {
            Reload();
            return;
        }
        handleFire();
    }

    private FireMode GetNextFireMode() => fireMode switch {
        FireMode.Semi => FireMode.Auto,
        FireMode.Auto => FireMode.Burst,
        FireMode.Burst or _ => FireMode.Semi,
    };

    /// <summary>
    /// The texts are visible only while the gun is held, not dropped, by a non-bot.
    /// </summary>
    private void UpdateAmmoText() => UpdateAmmoText(!bot && !isDropped);

    private void UpdateAmmoText(bool active)
    {
        if(!gunAmmoText) return;
        
        gunAmmoText.enabled = active;
        fireModeText.enabled = active;
        fireModeText.text = fireMode.ToString().ToLower();
        if(gunAmmoText) {
            gunAmmoText.text = $"{ammo}/{maxAmmo}";
            
            // Hue runs from 120° (green) at full ammo to 0° (red) when empty. For example, 15 of
            // 30 rounds gives 60°, which is yellow.
            gunAmmoText.color = Color.HSVToRGB(Mathf.Clamp((ammo * 120f / maxAmmo / 360), 0f, 1f), 1f, 1f);
        }
    }

    public void Reload() {
        if(reloading) return;
        // Whether the magazine is empty at reload start is passed as delayTime, which changes how
        // the reload finishes.
        StartCoroutine(reload(Time.time, ammo <= 0));
    }

    public IEnumerator reload(float tag, bool delayTime) {
        reloading = true;
        // The start time serves as a tag. If stopReloading cleared the flag, or a newer reload
        // replaced the tag during the one-second wait, this coroutine exits without refilling.
        reloadingTag = tag;
        if(holder.Hand) holder.Hand.Animator.SetBool("isReloading", true);
        if(AudioSource) AudioSource.PlayOneShot(PrefabHolder.Instance.reloadSound);
        yield return new WaitForSeconds(1);
        // stopShooting leaves isShooting set once ammo reaches zero, so an empty-gun reload clears
        // it here.
        if(delayTime && gunAnimator) gunAnimator.SetBool("isShooting", false);
        if(!reloading || tag != reloadingTag) yield break;
        ammo = maxAmmo;
        
        stopReloading(delayTime);

    }

    public override void HandAnimationEvent(string eventName) {
        base.HandAnimationEvent(eventName);
        if(!magazine) return;
        switch(eventName) {
            case "detach":
                // On "detach", a physics copy of the magazine falls away and is removed after five
                // seconds, while the real magazine is hidden. "attach" shows it again.
                var obj = Instantiate(magazine, magazine.position, magazine.rotation);
                obj.GetComponent<Rigidbody>().isKinematic = false;
                obj.GetComponent<Collider>().isTrigger = false;
                obj.gameObject.layer = 0;
                Destroy(obj.gameObject, 5);
                magazine.gameObject.SetActive(false);
                break;
            case "attach":
                magazine.gameObject.SetActive(true);
                break;
        }
    }

    public void stopReloading(bool last = false) {
        // An interrupted reload stops all audio on the gun's source. A completed empty-gun reload
        // passes true and leaves the audio playing.
        if(!last) AudioSource.Stop();
        if(holder?.Hand) holder.Hand.Animator.SetBool("isReloading", false);
        if(gunAnimator) gunAnimator.SetBool("isShooting", false);
        reloading = false;
        UpdateAmmoText();
    }

    private void stopShooting() {
        if(ammo > 0 && gunAnimator) gunAnimator.SetBool("isShooting", false);
    }

    public void Drop() {
        if(reloading) stopReloading();
        UpdateAmmoText(false);
    }

    public void PickUp() {
        UpdateAmmoText();
    }

    public void handleFire() {
        if(Time.time < nextTimeToFire) return;

        if(ammo <= 0) return;
        
        // Firing during a reload cancels it, so the pending coroutine then sees reloading as false
        // and skips the refill.
        if(reloading) stopReloading();

        if(fireMode == FireMode.Burst) burstCount++;
        nextTimeToFire = Time.time + fireRate;
        if(gunAnimator) gunAnimator.SetBool("isShooting", true);
        Invoke("stopShooting", 0.1f);
        ammo--;
        UpdateAmmoText();
        if(!bot) Player.Instance.ShakeCamera(0.25f, 5, 20, 10, true);

        if(cartridgePos) {
            // Ejects the casing with an upward impulse, a random orientation and a spin torque
            // between -10 and 10 on each axis.
            Rigidbody proj = Instantiate(PrefabHolder.Instance.cartridge);
            proj.transform.position = cartridgePos.position;
            proj.AddForce(cartridgePos.up * 2, ForceMode.Impulse);
            proj.transform.rotation = Quaternion.Euler(Random.Range(-360, 360), Random.Range(-360, 360), Random.Range(-360, 360));
            float spin = Random.Range(-1, 1f);
            proj.AddTorque(new Vector3(spin, spin, spin) * 10);
        }

        var flash = Instantiate(PrefabHolder.Instance.muzzleFlashLight);
        flash.transform.position = gunTip.position;

        flash.transform.parent = transform;
        Destroy(flash.gameObject, 0.1f);

        if(AudioSource) AudioSource.PlayOneShot(PrefabHolder.Instance.fireSound);

        // For a player, spread stays negative (-1, or -0.98 when not aiming), so random deviation
        // applies only to bots: 0.05, or 0.07 when not aiming.
        var spread = bot ? 0.05f : -1;
        if(!isAiming) spread += 0.02f;
        // Bots shoot toward the player's position, while the player shoots along its head's
        // forward direction.
        var dir = bot ? (Player.Instance.transform.position - transform.position).normalized : Player.Instance.Head.forward;
        if(spread > 0) dir += new Vector3(Random.Range(-spread, spread), Random.Range(-spread, spread), Random.Range(-spread, spread));
        Bullet bullet = Instantiate(PrefabHolder.Instance.bullet);
        bullet.transform.position = gunTip.position;
        bullet.gun = this;
        bullet.transform.SetParent(null);
        var ray = new Ray(gunTip.position, dir);
        Debug.DrawRay(ray.origin, ray.direction * 10, Color.blue, 1);
        // A bot's ray tests every layer, while the player's skips the FirstPersonIgnore and UI
        // layers. A hit makes the bullet point at that spot, and a miss points it along dir.
        if(Physics.Raycast(ray, out var hit, Mathf.Infinity, bot ? ~0 : ~LayerMask.GetMask("FirstPersonIgnore", "UI"))) {
            Debug.Log("Bullet looking at " + hit.collider);
            bullet.transform.LookAt(hit.point);
        } else {
            bullet.transform.rotation = Quaternion.LookRotation(dir);
            Debug.Log("Bullet looking at the direction: " + dir);
        }
        bullet.transform.Rotate(90, 0, 0);
        if(spread > 0) bullet.transform.Rotate(Random.Range(-spread, spread), Random.Range(-spread, spread), Random.Range(-spread, spread));
    }

    public void ApplyImpact(Vector3 origin, Collision collision) {
        ContactPoint contact = collision.GetContact(0);
        Debug.DrawLine(origin, contact.point, Color.red, 1f);
        Transform hitTransform = collision.transform;

        Debug.Log("Hit " + collision.transform.name);

        Rigidbody rb = collision.rigidbody;
        if (rb) {
            rb.useGravity = true;
        }
        Instantiate(PrefabHolder.Instance.impactParticles, contact.point, Quaternion.LookRotation(contact.normal));

        if(hitTransform.TryGetComponent<Stick>(out var stick)) {
            stick.BulletHit();
        }

        Entity entity = hitTransform.GetComponent<Entity>();
        if(entity) {
            // Damage particles appear on every entity, and blood only on living NPCs and Players.
            // Both are parented so they move with the target.
            Instantiate(PrefabHolder.Instance.damageParticles, contact.point, Quaternion.LookRotation(contact.normal)).transform.SetParent(hitTransform);
            if(!entity.died) if(entity is NPC || entity is Player) Instantiate(PrefabHolder.Instance.bloodParticles, contact.point, Quaternion.LookRotation(contact.normal)).transform.SetParent(hitTransform);
        }
        
        if(!entity || entity.died) return;
        
		// Damage varies ±50% around the base, so a damage of 10 yields 5 to 15.
		float dmg = Random.Range(damage - (damage / 2), damage + (damage / 2));
        
        // A collider object named "Head" adds a flat 10 damage and, for player shots, plays a
        // critical sound.
        if(hitTransform.name == "Head") {
            dmg += 10;
            if(!bot) Player.Instance.AudioSource.PlayOneShot(PrefabHolder.Instance.criticalSound);
        }
        
        bool killed = entity.TakeDamage(dmg, holder);

        // Bots stop here, since the kill and hit sounds and the damage numbers are only for the
        // player.
        if(bot) return;

        if(killed) {
            Debug.Log("Entity killed!");
            Player.Instance.AudioSource.PlayOneShot(PrefabHolder.Instance.killSound);
        }
        Player.Instance.AudioSource.PlayOneShot(PrefabHolder.Instance.hitSound);

        if(!hitText) return;

        var maxDst = 0.5f;

        var dir = new Vector3(contact.point.x - transform.position.x, 0, contact.point.z - transform.position.z);
        // Pulls the number up to 0.5 units toward the shooter on x and z.
        Vector3 offset = new Vector3(Mathf.Clamp(transform.position.x - contact.point.x, -maxDst, maxDst), 0, Mathf.Clamp(transform.position.z - contact.point.z, -maxDst, maxDst));
        var instantiatedHitText = Instantiate(hitText);
        instantiatedHitText.Text(Mathf.Round(dmg), contact.point + offset);
        // Scales with distance so far-off numbers stay legible: 15 units gives scale 1, and 30
        // gives 2.
        var val = Vector3.Distance(transform.position, contact.point) / 15f;
        instantiatedHitText.transform.localScale = new Vector3(val, val, val);
        instantiatedHitText.transform.rotation = Quaternion.LookRotation(dir);
        // Colours the number by the target's health as read after TakeDamage: green at full,
        // yellow at half, red at zero.
        var dmgcolor = entity.Health * 120f / entity.MaxHealth / 360;
        instantiatedHitText.text.color = Color.HSVToRGB(Mathf.Clamp(dmgcolor, 0f, 1f), 1f, 1f);
    }
}
