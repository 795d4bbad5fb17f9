/*
 * Runs the opening sequence. A spawned player has input disabled until the timeline director
 * stops, which restores input and turns off the cinematic camera. Picking up the sword stops its
 * particles, spawns an enemy and sets the kill objective. Start needs the sword and director
 * assigned, or subscribing fails.
 */
using UnityEngine;
using UnityEngine.Playables;

public class Tutorial : SingleInstance<Tutorial>
{
    [SerializeField] private Stick theSword;
    [SerializeField] private ParticleSystem theParticles;

    public PlayableDirector director;

    protected override void Awake()
    {
        base.Awake();

        director = GetComponent<PlayableDirector>();

        Player.PlayerSpawned += Spawned;
    }

    private void Start()
    {
        theSword.onPickUp += PickUp;
        director.stopped += Stopped;
    }

    private void Spawned(Player player)
    {
        player.inputDisabled = true;
    }

    private void Stopped(PlayableDirector director)
    {
        Player.Instance.inputDisabled = false;
        Player.Instance.cinematicCamera.enabled = false;
    }

    private void PickUp()
    {
        theParticles.Stop();

        EnemySpawner.Instance.Spawn();
        ObjectiveManager.Instance.SetObjective("Kill the enemy.");
    }
}
