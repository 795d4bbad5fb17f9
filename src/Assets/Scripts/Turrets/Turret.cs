/*
 * Turns the turret toward a stored target each physics step, unless paused, and fires rate-limited
 * raycast shots. Aim only records the target and FixedUpdate does the turning.
 */
using UnityEngine;

public class Turret : MonoBehaviour
{
    [SerializeField] private Transform body;
    [SerializeField] private Transform tip;

    private Entity entity;
    private Vector3 target;
    private float lastShot;

    private void Awake()
    {
        entity = GetComponentInParent<Entity>();
    }

    public void ResetAim()
    {
        transform.localEulerAngles = new Vector3(x: 0, y: 90, z: 90);
    }

    private void FixedUpdate()
    {

        if (PauseHandler.Paused)
            return;

        transform.LookAt(Vector3.Lerp(transform.position, target, 10 * Time.deltaTime));
        // Adds the same offset ResetAim uses, which aligns the model with its facing.
        transform.Rotate(new Vector3(x: 0, y: 90, z: 90));
    }

    public void Aim(Vector3 pos)
    {
        // Keeping the target at turret height limits turning to the horizontal.
        pos.y = transform.position.y;
        target = pos;
    }

    public void Shoot(Entity entity)
    {
        // Allows one shot per half second; earlier calls do nothing.
        if (Time.time < lastShot + 0.5f)
            return;

        lastShot = Time.time;

        if (Physics.Raycast(tip.position, tip.forward, out var hit))
            if (hit.transform.TryGetComponent<Entity>(out var e))
                e.TakeDamage(10, this.entity);
    }
}
