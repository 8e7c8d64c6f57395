/*
 * Serializable record that ties an AiType to two Vector2 values for rotation angle and shooting
 * force. All three can be edited in the inspector and through read-write properties.
 */
using System;
using UnityEngine;

namespace JALLEVIO.StickmanArcher.Data.Base
{
    [Serializable]
    public class BaseAiType 
    {
        [SerializeField]
        private Constant.AiType aiType;
        
        [SerializeField]
        private Vector2 angleRotate;

        [SerializeField]
        private Vector2 forceShoot;

        public Constant.AiType AiType { get => aiType; set => aiType = value; }
        public Vector2 AngleRotate { get => angleRotate; set => angleRotate = value; }
        public Vector2 ForceShoot { get => forceShoot; set => forceShoot = value; }
    }
}
