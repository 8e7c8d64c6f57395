/*
 * Shows the predicted flight path of a shot as a row of pooled TrajectoryDot objects placed along
 * a projectile curve from this object's position. InitDot sizes the dot list, taking any missing
 * dots from the "dot" pool, then lays each dot out at evenly spaced time steps using the launch
 * speed and gravity. HiddenDot disposes of every dot and empties the list, so the next InitDot
 * fetches new ones.
 */
using JALLEVIO.StickmanArcher.Data;
using JALLEVIO.StickmanArcher.Manager;
using JALLEVIO.StickmanArcher.Model.Character;
using JALLEVIO.StickmanArcher.Pool;
using System;
using System.Collections.Generic;
using UnityEngine;
using Character = JALLEVIO.StickmanArcher.Model.Character.Character;

namespace JALLEVIO.StickmanArcher.Helper
{
    public class TrajectoryPredication : MonoBehaviour
    {
        [SerializeField]
        private Model.Character.Character character;
        
        /// <summary>
        /// Dots currently owned by this predictor. The list grows in InitDot and is emptied only by
        /// HiddenDot.
        /// </summary>
        private List<TrajectoryDot> listDotTrajectory = new List<TrajectoryDot>();

        private int maxDotTrajectory = 5;

        public List<TrajectoryDot> ListDotTrajectory { get => listDotTrajectory; }

        /// <summary>
        /// A longer guide of 25 dots is shown only before wave 4 and only for the active character;
        /// otherwise 7 dots are used. Nothing here removes dots, so if the list already holds more
        /// than the new maximum, all of them are still placed.
        /// </summary>
        public void InitDot(float touchForce, float angle, float forceVelocity)
        {

            if (BattleManager.Instance.CurrentWave < 4
                && character == BattleManager.Instance.CurrentCharacter)
            {
                maxDotTrajectory = 25;
            }
            else
            {
                maxDotTrajectory = 7;
            }

            if (listDotTrajectory.Count < maxDotTrajectory)
            {
                for (int i = listDotTrajectory.Count; i < maxDotTrajectory; i++)
                {
                    string name = "dot";
                    // The "dot" pool is created under "Battle" the first time a dot is needed.
                    if (!PoolManager.Pools.ContainsKey(name))
                    {
                        PoolManager.InitPool(name, "Battle");
                    }

                    GameObject obj = PoolManager.Get(name);
                    TrajectoryDot trajectoryDot = obj.GetComponent<TrajectoryDot>();
                    listDotTrajectory.Add(trajectoryDot);
                }
            }
            // Only the speed is taken from the computed velocity. The positions use the passed
            // angle, and the rotations use the velocity's components.
            Vector2 velocity = GameHelper.GetForceVelocityCharacter(touchForce, angle, forceVelocity);
            float magnitudeVelocity = Mathf.Sqrt(velocity.x * velocity.x + velocity.y * velocity.y);
            float angleVelocity = Mathf.Rad2Deg * Mathf.Atan2(velocity.y, velocity.x);

            float currentSecond = 0f;

            float maxTimeShow = 1f;
            float timeSpace = maxTimeShow / maxDotTrajectory;
            // Dot i sits at t = 0.05·i seconds, with x = v·t·cos(angle) and y = v·t·sin(angle) −
            // g·t²/2. With 7 dots the last one is at t = 0.3 s, and with 25 dots at t = 1.2 s.
            for (int i = 0; i < listDotTrajectory.Count; i++)
            {
                float x = magnitudeVelocity * currentSecond * Mathf.Cos(angle * Mathf.PI / 180);
                float y = magnitudeVelocity * currentSecond * Mathf.Sin(angle * Mathf.PI / 180) - Physics2D.gravity.magnitude * currentSecond * currentSecond / 2;
                Vector3 position = new Vector3(transform.position.x + x, transform.position.y + y, 0);
                // The dot faces along the path's tangent at t, with the vertical speed reduced by
                // g·t. Multiplying by Mathf.Rad2Deg converts radians to degrees.
                Vector3 rotation = new Vector3(0, 0,
                                               Mathf.Atan2(velocity.y - (Physics.gravity.magnitude) * currentSecond, velocity.x) * Mathf.Rad2Deg);
                listDotTrajectory[i].InitDot(position, rotation, maxTimeShow);
                currentSecond += 0.05f;
            }
        }

        /// <summary>
        /// Disposes of each dot and clears the list, so the next InitDot starts from zero and takes
        /// a full set from the pool.
        /// </summary>
        public void HiddenDot()
        {
            for (int i = 0; i < listDotTrajectory.Count; i++)
            {
                listDotTrajectory[i].Dispose();
            }
            listDotTrajectory.Clear();
        }
    }
}
