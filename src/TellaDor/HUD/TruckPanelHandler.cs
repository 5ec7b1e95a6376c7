using System;
using System.Collections.Generic;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace TellaDor.HUD
{
    /// <summary>
    /// Base of the dashboard panels: it follows the data bus, shows or hides the lamp images of each
    /// key and turns needles.
    /// </summary>
    public abstract class TruckPanelHandler : MonoBehaviour
    {
        [Inject]
        protected IDataBus databus;
        [Inject]
        protected ICoroutineService coroutineService;
        [Inject]
        protected IGUIService _guiService;
        [Inject]
        protected VehicleDatabase vehicledb;

        /// <summary>
        /// Share of the remaining angle a needle covers per second when it sets no velocity.
        /// </summary>
        protected float _needleVelocity = 5f;

        /// <summary>
        /// The images that each bool key shows or hides.
        /// </summary>
        protected readonly Dictionary<DataBusKey, List<Image>> sprites = new Dictionary<DataBusKey, List<Image>>();

        public virtual void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            InitDict();
            SubscribeToBus();
            SetInitialValues();
        }

        protected virtual void InitDict()
        {
        }

        protected virtual void SubscribeToBus()
        {
        }

        protected virtual void UnsubscribeToBus()
        {
        }

        protected virtual void SetInitialValues()
        {
        }

        /// <summary>
        /// The engine calls OnDisable also when the component is destroyed; OnDestroy is left to the
        /// subclasses, which declare their own.
        /// </summary>
        private void OnDisable()
        {
            UnsubscribeToBus();
        }

        protected void AddSprite(DataBusKey key, Image image)
        {
            if (!sprites.TryGetValue(key, out var images))
            {
                sprites[key] = images = new List<Image>();
            }
            images.Add(image);
        }

        protected virtual void ApplyOnPanel(DataBusObject dataBusObject)
        {
            foreach (var image in sprites[dataBusObject.Id])
            {
                SetActive(image, (bool) dataBusObject.Value);
            }
        }

        /// <summary>
        /// The value on the bus, or the fallback while the key has not been written.
        /// </summary>
        protected T GetValue<T>(DataBusKey key, T fallback)
        {
            return databus.TryRead(key, out var dataBusObject) ? (T) dataBusObject.Value : fallback;
        }

        protected void SetActive(Image image, bool state)
        {
            if (ObjectUtil.IsNotNull(image))
            {
                image.gameObject.SetActive(state);
            }
        }

        protected float NeedleValueFor(DataBusKey key)
        {
            return GetValue(key, 0f);
        }

        protected float CalculateNeedleValue(AbstractHComponentDescriptor.Needle needle, Func<float> value)
        {
            return Math.Clamp(value(), needle.MinValue, needle.MaxValue);
        }

        /// <summary>
        /// Maps the value linearly from the needle's value range onto its angle range.
        /// </summary>
        protected float CalculateRotation(AbstractHComponentDescriptor.Needle needle, float value)
        {
            return needle.MinAngle + (value - needle.MinValue) / (needle.MaxValue - needle.MinValue) *
                   (needle.MaxAngle - needle.MinAngle);
        }

        /// <summary>
        /// Brings an engine angle in 0..360 into -180..180.
        /// </summary>
        protected float KeepAngleInBounds(float angle)
        {
            return angle > 180f ? angle - 360f : angle;
        }

        protected void SetRotation(Transform pivot, float angle)
        {
            var angles = pivot.localEulerAngles;
            angles.z = angle;
            pivot.localEulerAngles = angles;
        }
    }
}
