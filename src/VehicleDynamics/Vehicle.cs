using UnityEngine;

namespace VehicleDynamics
{
    /// <summary>
    /// The user's vehicle in the scene.
    /// </summary>
    public class Vehicle : MonoBehaviour
    {
        /// <summary>
        /// The components of the vehicle and its parts, inactive ones included.
        /// </summary>
        public T[] GetComponentsInVehicle<T>()
        {
            return GetComponentsInChildren<T>(true);
        }
    }
}
