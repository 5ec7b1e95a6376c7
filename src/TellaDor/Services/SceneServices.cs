using System;
using UnityEngine;
using VehicleDynamics;

namespace TellaDor.Services
{
    public interface IAWSCameraService : IService
    {
        Camera MainCamera { get; }
    }

    public interface IVehicleService : IService
    {
        Vehicle MainVehicle { get; }
    }

    /// <summary>
    /// A service on a scene object, ready once the scene has started and its references are set.
    /// </summary>
    public abstract class SceneService : MonoBehaviour, IService
    {
        public bool IsServiceReady { get; private set; }

        public event Action<IService> OnServiceReady;

        private void Start()
        {
            IsServiceReady = true;
            OnServiceReady?.Invoke(this);
        }
    }

    public class AWSCameraService : SceneService, IAWSCameraService
    {
        public Camera MainCamera { get; set; }
    }

    public class VehicleService : SceneService, IVehicleService
    {
        public Vehicle MainVehicle { get; set; }
    }
}
