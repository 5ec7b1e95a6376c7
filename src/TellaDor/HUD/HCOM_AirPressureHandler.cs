/*
 * Drives two air-pressure gauge needles from bus values for the engine state, the brake pressure
 * and the ignition key. Each change starts a coroutine through coroutineService that eases a
 * needle, frame by frame, from its current pivot angle toward a target. While the engine runs and
 * the key is at 0 or above, the target is the brake pressure plus that needle's offset; otherwise
 * the needles are driven back to zero. The flags _isEngineRunning and _keyState are shared by
 * every handler and by the target delegates, which read them on each frame. A needle whose Pivot
 * is null is skipped on every path.
 */
using System;
using System.Collections.Generic;
using TellaDor.Constants;
using TellaDor.Services;

namespace TellaDor.HUD
{
    internal class HCOM_AirPressureHandler : TruckPanelHandler
    {
        private HDES_TP_AirPressure _descAirPressure;
        private bool _isEngineRunning;
        /// <summary>
        /// Starts at -1, so the needles stay at zero until an IgnitionKey value has been handled,
        /// either from the bus or replayed when the engine starts.
        /// </summary>
        private int _keyState = -1;

        /// <summary>
        /// _descAirPressure must be assigned before InitialState runs, because InitialState
        /// dereferences it and starts coroutines.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descAirPressure = GetComponent<HDES_TP_AirPressure>();

            base.InitializeComponent(screen, descriptor);
            InitialState();
        }

        /// <summary>
        /// Sends both needles toward zero. It is used at start-up, when the engine stops and when
        /// the key goes to -1.
        /// </summary>
        private void InitialState()
        {
            if (ObjectUtil.IsNotNull(_descAirPressure.AirPressureMainNeedle.Pivot))
            {
                coroutineService.StartCoroutine
                (
                    this,
                    SimulatedRotation(_descAirPressure.AirPressureMainNeedle, () => 0)
                );
            }

            if (ObjectUtil.IsNotNull(_descAirPressure.AirPressureSecondaryNeedle.Pivot))
            {
                coroutineService.StartCoroutine
                (
                    this,
                    SimulatedRotation(_descAirPressure.AirPressureSecondaryNeedle, () => 0)
                );
            }
        }

        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();

            databus.SubscribeOnChangeValue(DataBusKey.EngineRunning, IsEngineRunning);
            databus.SubscribeOnChangeValue(DataBusKey.BrakePressure, IndicatorsAnimationFloat);
            databus.SubscribeOnChangeValue(DataBusKey.IgnitionKey, IndicatorsAnimation);
        }

        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();

            databus.UnsubscribeOnChangeValue(DataBusKey.EngineRunning, IsEngineRunning);
            databus.UnsubscribeOnChangeValue(DataBusKey.BrakePressure, IndicatorsAnimationFloat);
            databus.UnsubscribeOnChangeValue(DataBusKey.IgnitionKey, IndicatorsAnimation);
        }

        private void IndicatorsAnimationFloat(DataBusObject dataBusObject)
        {
            // Both conditions are needed: with the key on but the engine off, the needles stay at
            // zero instead of following pressure.
            if (_isEngineRunning && (_keyState >= 0))
            {
                if (ObjectUtil.IsNotNull(_descAirPressure.AirPressureMainNeedle.Pivot))
                {
                    coroutineService.StartCoroutine
                    (
                        this,
                        SimulatedRotation(_descAirPressure.AirPressureMainNeedle, () =>
                            PressureTarget(_descAirPressure.MainNeedleOffset))
                    );
                }

                if (ObjectUtil.IsNotNull(_descAirPressure.AirPressureSecondaryNeedle.Pivot))
                {
                    coroutineService.StartCoroutine
                    (
                        this,
                        SimulatedRotation(_descAirPressure.AirPressureSecondaryNeedle, () =>
                            PressureTarget(_descAirPressure.SecondaryNeedleOffset))
                    );
                }
            }
        }

        /// <summary>
        /// Engine state handler.
        /// </summary>
        private void IsEngineRunning(DataBusObject dataBusObject)
        {
            _isEngineRunning = (bool) dataBusObject.Value;

            if (_isEngineRunning)
            {
                // Replays the current ignition key value, with 0 passed as the fallback. This
                // refreshes _keyState and starts the needles following pressure at once, instead
                // of waiting for the next key or pressure change.
                IndicatorsAnimation(new DataBusObject(DataBusKey.IgnitionKey, GetValue(DataBusKey.IgnitionKey, 0)));
            }
            else
            {
                InitialState();
            }
        }

        /// <summary>
        /// Steps once per frame until the needle is within 0.1 of its target. The needle's Velocity
        /// is used when it is non-zero, and _needleVelocity is used otherwise.
        /// </summary>
        private IEnumerator<float> SimulatedRotation(AbstractHComponentDescriptor.Needle needle, Func<float> value)
        {
            var currentValue = KeepAngleInBounds(needle.Pivot.localEulerAngles.z);
            var destinationValue = CalculateRotation(needle, CalculateNeedleValue(needle, value));

            while (Math.Abs(destinationValue - currentValue) > 0.1f)
            {
                // The target is read again every frame through the delegate, so a pressure change
                // during the motion is followed without a restart, and so is the engine stopping or
                // the key going off, which turn the pressure target to zero.
                destinationValue = CalculateRotation(needle, CalculateNeedleValue(needle, value));

                yield return CoroutineUtils.WaitForTheNextFrame();

                // Each frame covers the fraction velocity × deltaTime of the remaining gap, so the
                // needle slows as it nears the target. For example, velocity 5 at 0.02 s per frame
                // gives 0.1, so a needle going from 0 toward 90 reaches 9 and then 17.1.
                currentValue = UnityEngine.Mathf.Lerp(currentValue, destinationValue,
                    (needle.Velocity != 0f ? needle.Velocity : _needleVelocity) * UnityEngine.Time.deltaTime);

                SetRotation(needle.Pivot, currentValue);
            }
        }

        private void IndicatorsAnimation(DataBusObject dataBusObject)
        {
            _keyState = (int) dataBusObject.Value;

            // Key values below zero other than -1 only update _keyState and leave any running
            // motion as it is.
            if (_isEngineRunning && (_keyState >= 0))
            {
                if (ObjectUtil.IsNotNull(_descAirPressure.AirPressureMainNeedle.Pivot))
                {
                    coroutineService.StartCoroutine
                    (
                        this,
                        SimulatedRotation(_descAirPressure.AirPressureMainNeedle, () =>
                            PressureTarget(_descAirPressure.MainNeedleOffset))
                    );
                }

                if (ObjectUtil.IsNotNull(_descAirPressure.AirPressureSecondaryNeedle.Pivot))
                {
                    coroutineService.StartCoroutine
                    (
                        this,
                        SimulatedRotation(_descAirPressure.AirPressureSecondaryNeedle, () =>
                            PressureTarget(_descAirPressure.SecondaryNeedleOffset))
                    );
                }
            }
            else if (_keyState == -1)
            {
                InitialState();
            }
        }

        /// <summary>
        /// The brake pressure plus the needle's offset while the engine runs and the key is at 0 or
        /// above; zero otherwise, so a running motion turns back when either stops.
        /// </summary>
        private float PressureTarget(float offset)
        {
            return _isEngineRunning && (_keyState >= 0) ? NeedleValueFor(DataBusKey.BrakePressure) + offset : 0;
        }
    }
}
