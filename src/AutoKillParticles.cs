/*
 * Destroys its GameObject once none of its child particle systems is playing, or earlier when a
 * countdown set through SetDuration runs out. Stop halts every child system, so a later Update
 * finds none playing and destroys the object.
 */
using UnityEngine;

public class AutoKillParticles : MonoBehaviour
{
    ParticleSystem[] Particles;
    float? Duration;

    public void SetDuration(float duration) { Duration = duration; }
    public void Stop()
    {
        if (Particles != null && Particles.Length != 0)
        {
            foreach (var p in Particles)
            {
                p.Stop();
            }
        } 
    }

    private void Awake()
    {
        Particles = GetComponentsInChildren<ParticleSystem>();
    }

    private void Update()
    {

        if (Duration != null)
        {
            Duration -= Time.deltaTime;
            if (Duration <= 0)
            {
                DestroyObject(gameObject);
            }
        }

		// This check runs even while a duration is set, and one playing system is enough to keep
		// the object alive that frame.
		foreach (var p in Particles)
		{
			if (p.isPlaying)
			{
				return;
			}
		}

        DestroyObject(gameObject);
    }
}
