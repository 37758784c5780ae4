using UnityEngine;
using Random = UnityEngine.Random;

namespace UnityStandardAssets.Effects
{
    public class SmokeParticles : MonoBehaviour
    {
        // a simple script to run the smoke particle animation
        public AudioClip[] extinguishSounds;

        private void Start()
        {
            // Picks a clip at random. The int upper bound of Range is exclusive, and an empty
            // array throws here.
            GetComponent<AudioSource>().clip = extinguishSounds[Random.Range(0, extinguishSounds.Length)];
            GetComponent<AudioSource>().Play();
        }
    }
}
