/*
 * Animates a speaker from its audio output each frame. Start spawns 100 lights scattered around
 * the speaker, and Update averages the spectrum into a level. That level drives the middle piece's
 * height, particle speed and count, and light recolouring whenever a new peak arrives.
 */
using UnityEngine;

public class Speaker : MonoBehaviour
{
    [SerializeField] private Transform middle;
    [SerializeField] private AudioSource source;
    private float[] samples;
    [SerializeField] private float rate;
    [SerializeField] private float scale;

    private ParticleSystem particles;

    private Light[] lights = new Light[100];
    [SerializeField] private Light lightPrefab;

    private float lastStrong;
    private float lastUpdate;

    private void Start()
    {
        particles = GetComponentInChildren<ParticleSystem>();
        // Unity's GetSpectrumData needs a power-of-two length, so 512 is valid.
        samples = new float[512];

        for (int i = 0; i < lights.Length; i++)
        {
            lights[i] = Instantiate(lightPrefab, this.transform);
            // Lights go at height 30 within 50 units of the speaker on X and Z.
            lights[i].transform.position =
                new Vector3
                (this.transform.position.x + Random.Range(-50f, 50f),
                30,
                this.transform.position.z + Random.Range(-50f, 50f));
        }
    }

    private void RandomizeLights()
    {
        foreach (var light in lights)
        {
            light.transform.rotation = Random.rotation;
            light.color = Random.ColorHSV();
        }
    }

    private void Update()
    {
        source.GetSpectrumData(samples, 0, FFTWindow.BlackmanHarris);

        var sum = 0f;

        for (int i = 0; i < samples.Length; i++)
            sum += samples[i];

        float busLevel = sum / samples.Length * scale;
        middle.localPosition = new Vector3(x: 0, y: -0.25f + (busLevel * 0.5f), z: 0);

        // A new peak re-randomizes every light. Otherwise the peak decays by 0.1 minus the level,
        // so quieter audio fades it faster: a level of 0.02 drops it by 0.08 per frame, and a
        // level of 0.1 or more stops the decay.
        if (busLevel > lastStrong)
        {
            lastStrong = busLevel;
            lastUpdate = Time.time;
            RandomizeLights();
        }
        else
        {
            lastStrong -= Mathf.Clamp01(0.1f - busLevel);
        }

        foreach (var light in lights)
            light.transform.rotation *= Quaternion.Euler(x: 0, y: 1, z: 0);

        var mainParticle = particles.main;
        mainParticle.startSpeed = busLevel * 100;
        // A level below 0.25 rounds to zero particles.
        particles.Emit(Mathf.RoundToInt(busLevel * 2));
    }
}
