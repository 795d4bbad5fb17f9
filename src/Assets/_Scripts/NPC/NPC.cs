/*
 * Drives a non-player character that wanders on the NavMesh, fights back when damaged and becomes
 * a physics body on death. Update steps a state machine over currentAction: None picks a wander
 * target, Walking waits on the path, and Attacking keeps calling Attack on the focused entity.
 * Attack equips the first child of weaponHolder if nothing is held, chases until the target is in
 * range, then aims and uses the weapon.
 */
using System;
using UnityEngine;
using UnityEngine.AI;

public class NPC : Entity, INameable
{
    private float range = 5f;
    NPCAction currentAction;
    Entity focusedEntity;
    NavMeshAgent agent;
    Rigidbody rb;
    Item item;
    [SerializeField] Transform weaponHolder;

    [SerializeField] AudioClip bodyImpact;
    [SerializeField] string npcName;
    public string NPCName => npcName;
    public string GetName()
    {
        return NPCName;
    }

    public override void Awake()
    {
        base.Awake();
        agent = GetComponent<NavMeshAgent>();

        rb = GetComponent<Rigidbody>();

    }

    public override void Start()
    {
        base.Start();
        
    }

    protected virtual void FixedUpdate()
    {
        if (!Player.Instance) return;

        var shouldShow = !Player.Instance.died &&
                         Vector3.Distance(transform.position, Camera.main.transform.position) <
                         15f;

        Nametag.shouldDisplayText = shouldShow;
        Nametag.UpdatePosition();
    }


    public override void Update()
    {
        base.Update();

        if (died) return;


        switch (currentAction)
        {
            case NPCAction.None:
                Walk();
                break;
            case NPCAction.Walking:
                {
                    // pathStatus reports whether the computed path reaches its target, not
                    // arrival, so a new wander target can follow the next frame.
                    if (agent.pathStatus == NavMeshPathStatus.PathComplete)
                    {
                        currentAction = NPCAction.None;
                    }

                    break;
                }
            case NPCAction.Attacking:
                {
                    if (focusedEntity)
                        Attack(focusedEntity);
                    break;
                }
        }
    }

    public override void Died()
    {
        Debug.Log("NPC died");
        base.Died();
        agent.enabled = false;
        rb.isKinematic = false;
        // Pushes the body out from one unit below its centre, with force 100 and radius 10.
        // Physics can move it only because the agent is now off and the body non-kinematic.
        rb.AddExplosionForce(100, transform.position + new Vector3(0, -1f, 0), 10f);
        Hand.Drop();

        // Calls the parameterless Destroy below after 20 seconds, which deletes the whole object.
        Invoke(nameof(Destroy), 20);
    }

    void Destroy()
    {
        Destroy(gameObject);
    }
    public override void Damaged(float damage, Entity entity)
    {
        base.Damaged(damage);
        Attack(entity);
    }

    void Attack(Entity entity)
    {
        var weapon = item as IWeapon;
        // A dead target clears the focus, returns to wandering and drops any held weapon back
        // under weaponHolder.
        if (entity.died)
        {
            focusedEntity = null;
            currentAction = NPCAction.None;
            if (item != null)
                item.Drop(weaponHolder);
            return;
        }

        if (item == null)
        {
            if (weaponHolder.childCount <= 0) return;
            item = weaponHolder.GetChild(0)?.GetComponent<Item>();

            item?.PickUp(this);
        }
        else if (item.isDropped) item = null;


        focusedEntity = entity;
        currentAction = NPCAction.Attacking;

        // Reach defaults to 2 units, becomes 15 for a Gun, or takes the Stick's HitRadius.
        var range = 2f;
        var gun = item as Gun;
        if (gun)
        {
            range = 15f;
        }
        else if (item as Stick)
        {
            range = (item as Stick).HitRadius;
        }

        if (Vector3.Distance(transform.position, focusedEntity.transform.position) > range)
        {
            agent.SetDestination(focusedEntity.transform.position);
            return;
        }

        agent.ResetPath();

        if (gun)
        {
            // Leads the target by aiming at its position at this NPC's height plus horizontal
            // velocity times distance, so a target 10 units away moving at (2, 0, 0) is aimed 20
            // units ahead on x.
            var estimatedTargetPosition =
                new Vector3(entity.transform.position.x,
                    transform.position.y, entity.transform.position.z);
            var estimatedTargetVelocity = entity.GetComponent<Rigidbody>().velocity;

            var distance = Vector3.Distance(transform.position, entity.transform.position);

            var modifier = estimatedTargetPosition +
                           Vector3.Scale(estimatedTargetVelocity * distance, new Vector3(1, 0, 1));

            transform.LookAt(modifier);
            Debug.DrawLine(transform.position, modifier);
        }

        weapon?.Attack(entity);
    }

    void Walk()
    {
        if (!agent.isOnNavMesh) return;
        currentAction = NPCAction.Walking;
        // The destination is a random point within 5 units on x and z around the current position.
        agent.SetDestination(transform.position + new Vector3(UnityEngine.Random.Range(-range, range), 0,
            UnityEngine.Random.Range(-range, range)));
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (!died) return;
        var mag = collision.rigidbody?.velocity.magnitude ?? rb.velocity.magnitude;
        // Volume scales with impact speed, so 10 units per second or more gives full volume and 5
        // gives 0.5.
        AudioSource.PlayOneShot(bodyImpact, Mathf.Clamp01(mag / 10f));
    }
}
