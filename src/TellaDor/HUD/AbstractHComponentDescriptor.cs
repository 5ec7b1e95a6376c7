using System;
using UnityEngine;

namespace TellaDor.HUD
{
    public abstract class AbstractHComponentDescriptor : MonoBehaviour, IHComponentDescriptor
    {
        /// <summary>
        /// A needle turns its pivot from MinAngle at MinValue to MaxAngle at MaxValue.
        /// </summary>
        [Serializable]
        public class Needle
        {
            public Transform Pivot;
            public float Velocity;
            public float MinValue;
            public float MaxValue;
            public float MinAngle;
            public float MaxAngle;
        }
    }
}
