/*
 * Enemy Entity that chases the player singleton on the nav mesh. Within 3 units it stops, aims and
 * fires its turret. On death it disables the turret and agent and blasts the body as physics. It
 * also grants 100 XP with a notification, drops a health pickup half the time, and destroys itself
 * after five seconds.
 */
using UnityEngine;
using UnityEngine.AI;

public class Enemy : Entity
{
    Player player;
    NavMeshAgent agent;
    Animator animator;
    Rigidbody rb;

    [SerializeField] Turret turret;

    public override void Awake()
    {
        base.Awake();

        this.agent = GetComponent<NavMeshAgent>();
        this.animator = GetComponent<Animator>();
        this.rb = GetComponent<Rigidbody>();
    }

    public override void Start()
    {
        base.Start();

        player = Player.Instance;
    }

    public override void Update()
    {
        base.Update();

        if (died)
        {
            return;
        }

        // Path queries and SetDestination need an agent placed on the nav mesh, so the enemy idles
        // until it is on one.
        if (!agent.isOnNavMesh)
        {
            return;
        }

        // The walk animation plays while more than 0.1 units of path remain.
        animator.SetBool("Moving", agent.remainingDistance > .1f);

        if (Vector3.Distance(transform.position, player.transform.position) > 3)
        {
            agent.SetDestination(player.transform.position);
            turret.ResetAim();
        }
        else
        {
            agent.ResetPath();
            turret.Aim(player.transform.position);
            turret.Shoot(player);
        }
    }

    public override void Died()
    {
        base.Died();
        turret.ResetAim();
        turret.enabled = false;

        animator.SetBool("Moving", false);
        animator.StopPlayback();

        Player.Instance.AddXP(100);
        PlayerUI.Instance.SpawnNotification("+100 XP", "mataste un bichito");

        // The agent is turned off and the body made non-kinematic before the blast, so physics
        // rather than navigation moves the corpse.
        this.agent.enabled = false;
        this.rb.isKinematic = false;
        this.rb.AddExplosionForce(1000, transform.position + new Vector3(0, -1, 0), 10);

        if (Random.value > .5f)
        {
            Instantiate(PrefabHolder.Instance.healthPoint, transform.position, Quaternion.identity);
        }

        Invoke("Destroy", 5);
    }

    public override void Damaged(float dm)
    {
        base.Damaged(dm);
    }

    void Destroy()
    {
        Destroy(gameObject);
    }
}
