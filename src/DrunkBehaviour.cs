/*
 * Keeps a drunkenness level between 0 and 100 that wears off over time, with a particle effect
 * whose emission follows the level. Start places the particle prefab under this object and applies
 * the initial gain, and each DrunkFor coroutine adds a gain and then takes it away in steps once
 * per second. Other code reads the state through two helpers: a random factor drawn with each gain
 * turns the level into a yaw offset, and the level also gives a speed ratio.
 */
using System;
using UnityEngine;

    public class DrunkBehaviour : MonoBehaviour
    {
        [Serializable]
        public struct DrunkennessGain
        {
            public float amount;
            public float duration;
        }

        [SerializeField] private DrunkennessGain initialDrunkenness;

        [SerializeField] private GameObject drunkParticlesPrefab;
        [SerializeField] private Transform particlesPosition;

        private GameObject drunkParticleSystemContainer;
        private ParticleSystem drunkParticleSystem;
        
        private bool isDrunk;
        private float drunkennessAmount;
        private float drunkennessRand;

        public bool IsDrunk => isDrunk;
        public float DrunkennessAmount => drunkennessAmount;
        public float DrunkennessRand => drunkennessRand;

        private void Start()
        {
            // Without a prefab there are no particles and no initial gain, and DrunkFor also does
            // nothing, because it needs the particle system.
            if (drunkParticlesPrefab != null)
            {
                drunkParticleSystemContainer = Instantiate(drunkParticlesPrefab);
                drunkParticleSystemContainer.transform.parent = transform;
                drunkParticleSystem = drunkParticleSystemContainer.GetComponentInChildren<ParticleSystem>();
                drunkParticleSystem.gameObject.SetActive(false);

                StartCoroutine(DrunkFor(initialDrunkenness));
            }
        }

        private void FixedUpdate()
        {
            if (drunkParticleSystemContainer != null)
            {
                // Places the particles at particlesPosition each physics step with no rotation,
                // which overrides the rotation they would inherit from the parent.
                drunkParticleSystemContainer.transform.SetPositionAndRotation(particlesPosition.position, Quaternion.identity);
            }
        }

        public Quaternion GetDrunkennessDirectionDeviation()
        {
            // Yaw is rand × level; for example, rand 0.5 at level 40 gives a 20-degree turn, and
            // the sign of rand picks the side.
            return Quaternion.Euler(new Vector3(0f, DrunkennessRand * DrunkennessAmount, 0f));
        }

        public float GetDrunkennessSlowDownRatio()
        {
            // Level 40 gives 0.6, and level 0 gives 1 (full speed).
            return (100f - DrunkennessAmount) / 100f;
        }
        
        public System.Collections.IEnumerator DrunkFor(DrunkennessGain drunkennessGain)
        {
            // Gains are scaled by the headroom left; at level 40, a gain of 50 over 10 s becomes
            // 60 × 0.5 = 30 over 6 s.
            drunkennessGain.amount = (100f - drunkennessAmount) * (drunkennessGain.amount / 100f);
            drunkennessGain.duration = (100f - drunkennessAmount) * (drunkennessGain.duration / 100f);

            if (drunkennessGain.amount > 0f && drunkParticleSystem != null)
            {
                drunkennessAmount = Mathf.Clamp(drunkennessAmount + drunkennessGain.amount, 0, 100);
                isDrunk = true;

                drunkParticleSystem.gameObject.SetActive(true);

                float remainingDuration = drunkennessGain.duration;

                drunkennessRand = UnityEngine.Random.Range(-1f, 1f);

                while (remainingDuration > 0f)
                {
                    // Each tick removes amount / duration, so in the example 30 / 6 = 5 per second
                    // over 6 ticks. The first removal comes before the first wait, and a 2.5 s
                    // duration runs 3 ticks and removes 1.2 times the gain, clamped at 0.
                    drunkennessAmount = Mathf.Clamp(drunkennessAmount - drunkennessGain.amount * (1f / drunkennessGain.duration), 0, 100);

                    var emission = drunkParticleSystem.emission;
                    emission.rateOverTime = drunkennessAmount / 10;

                    yield return new UnityEngine.WaitForSeconds(1f);
                    remainingDuration -= 1f;
                }
                
                // Only a coroutine that finds the level clamped to 0 turns the effect off, so one
                // that ends while another gain is still active leaves it on.
                if (drunkennessAmount == 0) {
                    isDrunk = false;
                    drunkParticleSystem.gameObject.SetActive(false);
                    drunkennessRand = 0;
                }
            }
        }
    }
