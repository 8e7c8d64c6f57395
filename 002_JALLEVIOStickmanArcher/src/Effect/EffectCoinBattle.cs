/*
 * Moves the live particles of a coin burst along with a target point, frame by frame. Init sizes
 * the buffers from maxParticles, stores the target and starts the system. While isMove is set,
 * LateUpdate reads the particles and their Custom1 data, shifts each by how far the target moved
 * since that particle last saw it, and writes both back. Movement stops once the system is no
 * longer playing. Pressing Q in Update calls Init with a fixed target.
 */
using Archon.SwissArmyLib.Coroutines;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace JALLEVIO.StickmanArcher.Effect
{
    public class EffectCoinBattle : MonoBehaviour
    {
        [SerializeField]
        private Transform cachedTransform;
        [SerializeField]
        private ParticleSystem cachedPS;

        private ParticleSystem.MainModule cachedMainModule;
        private ParticleSystem.Particle[] particles;
        /// <summary>
        /// Per-particle Custom1 slot: xyz holds the target as last seen for that particle, and w is
        /// 1 once recorded, 0 for a fresh particle.
        /// </summary>
        private List<Vector4> particleData;
        private bool isMove;
        private Vector3 targetPosition;

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Q))
            {
                Init(new Vector3(-15, 8, 0));
            }
        }

        private void Init(Vector3 postion)
        {
            cachedMainModule = cachedPS.main;
            // Sized to the maximum so GetParticles can return every live particle in one call.
            particles = new ParticleSystem.Particle[cachedMainModule.maxParticles];
            particleData = new List<Vector4>(particles.Length);
            targetPosition = postion;
            isMove = true;
            cachedPS.Play();
        }

        private void LateUpdate()
        {
            if (isMove)
            {
                // Any space other than World counts as local; the target is then converted into
                // this transform's space to match particle positions.
                bool isLocalSpace = cachedMainModule.simulationSpace != ParticleSystemSimulationSpace.World;

                int liveCount = cachedPS.GetParticles(particles);

                cachedPS.GetCustomParticleData(particleData, ParticleSystemCustomData.Custom1);

                if (particleData == null)
                {
                    particleData = new List<Vector4>(particles.Length);
                }

                for (int i = 0; i < liveCount; ++i)
                {
                    Vector4 prev = particleData[i];
                    Vector3 cur = targetPosition;

                    if (isLocalSpace)
                    {
                        cur = cachedTransform.InverseTransformPoint(cur);
                    }

                    // A fresh particle has w = 0, so its first frame only records the target.
                    // After that it moves by the target's change; a target seen at (0,0,0) then
                    // (1,2,0) shifts the particle by (1,2,0).
                    if (prev.w != 0f)
                    {
                        particles[i].position += (cur - (Vector3)prev);
                    }

                    prev = cur;
                    prev.w = 1f;
                    particleData[i] = prev;
                }

                // Writing the data back keeps w = 1 for the next frame; without it every particle
                // would look fresh again and never move.
                cachedPS.SetCustomParticleData(particleData, ParticleSystemCustomData.Custom1);
                cachedPS.SetParticles(particles, liveCount);

                // Checked after the write, so the last playing frame still gets its move.
                if(!cachedPS.isPlaying)
                {
                    isMove = false;
                }
            }
        }

        private IEnumerator WaitForPlayMove(float time, Vector3 targetPosition)
        {
            if (particles.Length < cachedMainModule.maxParticles)
            {
                particles = new ParticleSystem.Particle[cachedMainModule.maxParticles];
            }
            yield return BetterCoroutines.WaitForSeconds(time);

            isMove = true;

            while(isMove)
            {
                yield return null;
            }
        }
    }
}
