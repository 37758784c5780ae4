/*
 * Destroys its GameObject once IsAlive reports false for the ParticleSystem on the same object,
 * which by default also checks its children. At that point it has no live particles and is no
 * longer emitting.
 */
using UnityEngine;

namespace pangolin.Utility
{
    public class DestroyParticleSystemOnComplete : MonoBehaviour
    {

        ParticleSystem particleSystem;

        void Start()
        {
            particleSystem = GetComponent<ParticleSystem>();
        }

        // Update is called once per frame
        void Update()
        {
            if (!particleSystem.IsAlive())
            {
                Destroy(this.gameObject);
            }
        }
    }
}
