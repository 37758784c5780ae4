/*
 * At start, applies multiplier to each particle system on this object or its active children,
 * fully scaling start size and speed and partly scaling lifetime.
 */
using UnityEngine;

namespace UnityStandardAssets.Effects
{
    public class ParticleSystemMultiplier : MonoBehaviour
    {
        // a simple script to scale the size, speed and lifetime of a particle system
        public float multiplier = 1;

        private void Start()
        {
            var systems = GetComponentsInChildren<ParticleSystem> ();
            foreach (var system in systems)
            {
                // MainModule and MinMaxCurve are structs, so each curve is copied, changed and
                // assigned back to take effect.
                var main = system.main;
                var tempMinMaxCurve = main.startSize;
                tempMinMaxCurve.curveMultiplier = multiplier;
                main.startSize = tempMinMaxCurve;
                tempMinMaxCurve = main.startSpeed;
                tempMinMaxCurve.curveMultiplier = multiplier;
                main.startSpeed = tempMinMaxCurve;
                tempMinMaxCurve = main.startLifetime;
                // Lerp(m, 1, 0.5) is (m + 1) / 2, so a multiplier of 3 gives lifetime 2 and 0.5
                // gives 0.75.
                tempMinMaxCurve.curveMultiplier = Mathf.Lerp (multiplier, 1, 0.5f);
                main.startLifetime = tempMinMaxCurve;
                // Clear drops particles emitted with the old values before the system replays.
                system.Clear ();
                system.Play ();
            }
        }
    }
}
