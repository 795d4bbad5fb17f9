/*
 * A spinning, bobbing health pickup. When a living Player entity enters its trigger, it heals
 * 25–50 points once, floats a text showing the amount, removes the cube at once and destroys
 * itself after its sound finishes.
 */
using UnityEngine;

public class HealthPoint : MonoBehaviour {
    private AudioSource source;
    private BoxCollider collider;
    [SerializeField] private Transform cube;
    [SerializeField] private Vector3 offset = new Vector3(0, 1f, 0);

    private void Awake() {
        collider = GetComponent<BoxCollider>();
        source = GetComponent<AudioSource>();
        collider.center = offset;
    }

    private void Update() {
        if(cube == null) return;
        cube.rotation *= Quaternion.Euler(0, 1, 0);
        // Bobs 0.5 units above and below offset, completing one cycle every 2π seconds of game
        // time.
        cube.localPosition = offset + new Vector3(0, Mathf.Sin(Time.time) * 0.5f, 0);
    }

    private void OnTriggerEnter(Collider coll) {
        if(!coll.transform.TryGetComponent<Entity>(out Entity entity)) return;
        if(entity.died) return;
        if(!coll.transform.GetComponent<Player>()) return;
        // Disabled first so the pickup cannot trigger again while its sound plays.
        collider.enabled = false;
        source.Play();
        var amount = UnityEngine.Random.Range(25f, 50f);
        entity.Heal(amount);
        // Rounded for display, so 37.6 shows as "+38 health".
        Instantiate(PrefabHolder.Instance.hitText).Text("+" + Mathf.Round(amount).ToString() + " health", transform.position);
        Destroy(cube.gameObject);
        // Delayed by the clip length so the pickup sound is not cut off.
        Destroy(gameObject, source.clip.length);
    }

    void OnDrawGizmos() {
        Gizmos.DrawWireCube(transform.position + offset, new(0.25f, 1, 0.25f));
    }
}
