/*
 * Fills the driver display's text fields (odometer, autonomy, trip distance, average velocity,
 * current and average fuel consumption, and trip time) from data bus values. Each value handler
 * caches its number and renders it through one visibility test: text shows while the engine runs,
 * while _isIgnitionKey forces it, or while the key is at 0 with the engine off, and is blank
 * otherwise. Engine and ignition changes re-render every field from the bus's current values.
 * Turning the key to 0 with the engine off forces the display on for two seconds. The speed flags
 * decide whether autonomy and consumption show a number, zero, dashes or nothing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using TellaDor.Services;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HCOM_TP_DriverDisplay : TruckPanelHandler
    {
        /// <summary>
        /// When the display is visible, autonomy values above this render as "---" instead of a
        /// number.
        /// </summary>
        private const float VISUAL_LIMIT_AUTONOMY = 999;

        private HDES_TP_DriverDisplay _desDriverDisplay;

        /// <summary>
        /// These hold the last value for each field. A handler keeps the cached value when it is
        /// given a DataBusObject with another key. The re-render paths zero most of them first, so
        /// the fallback passed to GetValue is 0.
        /// </summary>
        private float _odometer;
        private float _distanceTraveled;
        private float _averageVelocity;
        private float _autonomy;
        private float _fuelConsumption;
        private float _averageFuelConsumption;
        private float _timeTravel;

        private bool _isEngineRunning;
        private bool _sufficientMeanSpeed;
        private bool _sufficientSpeed;
        /// <summary>
        /// Set only by ForceDisplayIndicators and cleared by DisplayIndicators. While it is true,
        /// every field renders even with the engine off and the key not at 0.
        /// </summary>
        private bool _isIgnitionKey;
        /// <summary>
        /// Starts at 0, unlike -1 in the air-pressure handler. Until an IgnitionKey value arrives,
        /// the key-at-0 part of the visibility test therefore holds whenever the engine is off.
        /// </summary>
        private int _keyState;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _desDriverDisplay = GetComponent<HDES_TP_DriverDisplay>();

            base.InitializeComponent(screen, descriptor);
        }

        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();

            databus.SubscribeOnChangeValue(DataBusKey.Odometer, SetOdometer);
            databus.SubscribeOnChangeValue(DataBusKey.Autonomy, SetAutonomy);
            databus.SubscribeOnChangeValue(DataBusKey.TimeTravelInSeconds, SetTimeTravel);
            databus.SubscribeOnChangeValue(DataBusKey.DistanceTraveled, SetDistanceTraveled);
            databus.SubscribeOnChangeValue(DataBusKey.AverageVelocity, SetAverageVelocity);
            databus.SubscribeOnChangeValue(DataBusKey.FuelConsumption, SetFuelConsumption);
            databus.SubscribeOnChangeValue(DataBusKey.AverageFuelConsumption, SetAverageFuelConsumption);
            databus.SubscribeOnChangeValue(DataBusKey.EngineRunning, IsEngineRunning);
            databus.SubscribeOnChangeValue(DataBusKey.SufficientMeanSpeed, IsSufficientMeanSpeed);
            databus.SubscribeOnChangeValue(DataBusKey.SufficientSpeed, IsSufficientSpeed);
            databus.SubscribeOnChangeValue(DataBusKey.IgnitionKey, IndicatorsAnimation);
        }

        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();

            databus.UnsubscribeOnChangeValue(DataBusKey.Odometer, SetOdometer);
            databus.UnsubscribeOnChangeValue(DataBusKey.Autonomy, SetAutonomy);
            databus.UnsubscribeOnChangeValue(DataBusKey.TimeTravelInSeconds, SetTimeTravel);
            databus.UnsubscribeOnChangeValue(DataBusKey.DistanceTraveled, SetDistanceTraveled);
            databus.UnsubscribeOnChangeValue(DataBusKey.AverageVelocity, SetAverageVelocity);
            databus.UnsubscribeOnChangeValue(DataBusKey.FuelConsumption, SetFuelConsumption);
            databus.UnsubscribeOnChangeValue(DataBusKey.AverageFuelConsumption, SetAverageFuelConsumption);
            databus.UnsubscribeOnChangeValue(DataBusKey.EngineRunning, IsEngineRunning);
            databus.UnsubscribeOnChangeValue(DataBusKey.SufficientMeanSpeed, IsSufficientMeanSpeed);
            databus.UnsubscribeOnChangeValue(DataBusKey.SufficientSpeed, IsSufficientSpeed);
            databus.UnsubscribeOnChangeValue(DataBusKey.IgnitionKey, IndicatorsAnimation);
        }

        /// <summary>
        /// Runs the engine-off path and then clears the force flag. With _keyState still at 0, both
        /// calls re-render every field and the fields stay visible through the key test. If the key
        /// was already -1, they go blank.
        /// </summary>
        protected override void SetInitialValues()
        {
            base.SetInitialValues();
            IsEngineRunning(new DataBusObject(DataBusKey.EngineRunning, false));
            ForceDisplayIndicators(false);
        }

        private void IndicatorsAnimation(DataBusObject dataBusObject)
        {
            _keyState = (int) dataBusObject.Value;

            // With the key at 0 and the engine off, all fields are forced on for two seconds. With
            // the key at -1, the force flag is cleared and the fields re-render, which blanks them
            // while the engine is off. Other key values, and key 0 with the engine running, only
            // update _keyState.
            if ((_keyState == 0) && !_isEngineRunning)
            {
                coroutineService.StartCoroutine
                (
                    this,
                    InitialAnimation(2f)
                );
            }
            else if (_keyState == -1)
            {
                ForceDisplayIndicators(false);
            }
        }

        /// <summary>
        /// After the wait, DisplayIndicators clears the force flag and re-renders. If the key is
        /// still 0 with the engine off, the fields stay visible through the key test; if the key
        /// went to -1 during the wait, they go blank.
        /// </summary>
        private IEnumerator<float> InitialAnimation(float seconds)
        {
            ForceDisplayIndicators(true);

            yield return CoroutineUtils.WaitForSeconds(seconds);

            DisplayIndicators(false);
        }

        private void IsEngineRunning(DataBusObject dataBusObject)
        {
            _isEngineRunning = (bool) dataBusObject.Value;

            // Both branches clear _isIgnitionKey and re-render every field from the current bus
            // values. A running engine keeps the fields visible through the test.
            if ((_keyState == -1) && !_isEngineRunning)
            {
                ForceDisplayIndicators(false);
            }
            else
            {
                DisplayIndicators(false);
            }
        }

        /// <summary>
        /// Clears the force flag, then re-renders each field by passing its handler the bus's
        /// current value with 0 as the fallback. The flag must be set before the handlers run,
        /// since each of them reads it.
        /// </summary>
        private void DisplayIndicators(bool state)
        {
            _isIgnitionKey = false;

            _odometer = 0;
            SetOdometer(new DataBusObject(DataBusKey.Odometer, GetValue(DataBusKey.Odometer, _odometer)));

            _autonomy = 0;
            SetAutonomy(new DataBusObject(DataBusKey.Autonomy, GetValue(DataBusKey.Autonomy, _autonomy)));

            SetDistanceTraveled(
                new DataBusObject(DataBusKey.DistanceTraveled, GetValue(DataBusKey.DistanceTraveled, 0f)));

            _averageVelocity = 0;
            SetAverageVelocity(new DataBusObject(DataBusKey.AverageVelocity,
                GetValue(DataBusKey.AverageVelocity, _averageVelocity)));

            _fuelConsumption = 0;
            SetFuelConsumption(new DataBusObject(DataBusKey.FuelConsumption,
                GetValue(DataBusKey.FuelConsumption, _fuelConsumption)));

            _averageFuelConsumption = 0;
            SetAverageFuelConsumption(new DataBusObject(DataBusKey.AverageFuelConsumption,
                GetValue(DataBusKey.AverageFuelConsumption, _averageFuelConsumption)));

            _timeTravel = 0;
            SetTimeTravel(new DataBusObject(DataBusKey.TimeTravelInSeconds,
                GetValue(DataBusKey.TimeTravelInSeconds, _timeTravel)));
        }

        /// <summary>
        /// Performs the same re-render as DisplayIndicators, but first sets the force flag to the
        /// given state. Passing true shows every field whatever the engine or key state.
        /// </summary>
        private void ForceDisplayIndicators(bool state)
        {
            _isIgnitionKey = state;

            _odometer = 0;
            SetOdometer(new DataBusObject(DataBusKey.Odometer, GetValue(DataBusKey.Odometer, _odometer)));

            _autonomy = 0;
            SetAutonomy(new DataBusObject(DataBusKey.Autonomy, GetValue(DataBusKey.Autonomy, _autonomy)));

            SetDistanceTraveled(new DataBusObject(DataBusKey.DistanceTraveled,
                GetValue(DataBusKey.DistanceTraveled, 0f)));

            _averageVelocity = 0;
            SetAverageVelocity(new DataBusObject(DataBusKey.AverageVelocity,
                GetValue(DataBusKey.AverageVelocity, _averageVelocity)));

            _fuelConsumption = 0;
            SetFuelConsumption(new DataBusObject(DataBusKey.FuelConsumption,
                GetValue(DataBusKey.FuelConsumption, _fuelConsumption)));

            _averageFuelConsumption = 0;
            SetAverageFuelConsumption(new DataBusObject(DataBusKey.AverageFuelConsumption,
                GetValue(DataBusKey.AverageFuelConsumption, _averageFuelConsumption)));

            _timeTravel = 0;
            SetTimeTravel(new DataBusObject(DataBusKey.TimeTravelInSeconds,
                GetValue(DataBusKey.TimeTravelInSeconds, _timeTravel)));
        }

        private void IsSufficientSpeed(DataBusObject dataBusObject)
        {
            // Values that are not bool are ignored. The current fuel consumption text is
            // re-rendered at once, because whether it shows a number depends on this flag.
            if (dataBusObject.Value is bool)
            {
                _sufficientSpeed = (bool) dataBusObject.Value;

                SetFuelConsumption(new DataBusObject(DataBusKey.FuelConsumption,
                    GetValue(DataBusKey.FuelConsumption, _fuelConsumption)));
            }
        }

        private void IsSufficientMeanSpeed(DataBusObject dataBusObject)
        {
            // Unlike the speed flag, this does not re-render. Autonomy and average consumption
            // pick up the new flag on their next value or on the next re-render.
            if (dataBusObject.Value is bool)
            {
                _sufficientMeanSpeed = (bool) dataBusObject.Value;
            }
        }

        /// <summary>
        /// Each value handler returns early when its text is not assigned, so in that case the
        /// cached value is not updated either.
        /// </summary>
        private void SetAutonomy(DataBusObject data)
        {
            if (ObjectUtil.IsNull(_desDriverDisplay.AutonomyText))
            {
                return;
            }

            // When the mean speed flag is false, autonomy renders as 0, which shows "000" if the
            // display is visible. Otherwise 850 renders as "850", and 1200 renders as "---" or as
            // blank when the visibility test fails.
            _autonomy = data.Id.Equals(DataBusKey.Autonomy) ? (float) data.Value : _autonomy;

            if (_sufficientMeanSpeed)
            {
                if (_autonomy > VISUAL_LIMIT_AUTONOMY)
                {
                    if (_isEngineRunning || _isIgnitionKey || ((_keyState == 0) && !_isEngineRunning))
                    {
                        _desDriverDisplay.AutonomyText.text = "---";
                    }
                    else
                    {
                        ShutOffKilometer(_desDriverDisplay.AutonomyText);
                    }
                }
                else
                {
                    SetKilometer(_desDriverDisplay.AutonomyText, _autonomy);
                }
            }
            else
            {
                SetKilometer(_desDriverDisplay.AutonomyText, 0);
            }
        }

        private void SetDistanceTraveled(DataBusObject data)
        {
            if (ObjectUtil.IsNull(_desDriverDisplay.DistanceTraveledText))
            {
                return;
            }

            _distanceTraveled = data.Id.Equals(DataBusKey.DistanceTraveled) ? (float) data.Value : _distanceTraveled;

            SetKilometer(_desDriverDisplay.DistanceTraveledText, _distanceTraveled);
        }

        private void SetOdometer(DataBusObject data)
        {
            if (ObjectUtil.IsNull(_desDriverDisplay.OdometerText))
            {
                return;
            }

            _odometer = data.Id.Equals(DataBusKey.Odometer) ? (float) data.Value : _odometer;

            SetKilometer(_desDriverDisplay.OdometerText, _odometer);
        }

        private void SetAverageVelocity(DataBusObject data)
        {
            if (ObjectUtil.IsNull(_desDriverDisplay.AverageDistanceText))
            {
                return;
            }

            _averageVelocity = data.Id.Equals(DataBusKey.AverageVelocity) ? (float) data.Value : _averageVelocity;

            SetKilometer(_desDriverDisplay.AverageDistanceText, _averageVelocity);
        }

        private void SetFuelConsumption(DataBusObject data)
        {
            if (ObjectUtil.IsNull(_desDriverDisplay.CurrentFuelConsumptionText))
            {
                return;
            }

            _fuelConsumption = data.Id.Equals(DataBusKey.FuelConsumption) ? (float) data.Value : _fuelConsumption;

            // Only a sufficient speed shows a number. Both other branches write an empty string,
            // so without it the field is empty whether or not the display is visible.
            if (_sufficientSpeed)
            {
                SetFuelConsumption(_desDriverDisplay.CurrentFuelConsumptionText, _fuelConsumption);
            }
            else if (_isEngineRunning || _isIgnitionKey || ((_keyState == 0) && !_isEngineRunning))
            {
                _desDriverDisplay.CurrentFuelConsumptionText.text = string.Empty;
            }
            else
            {
                ShutOffLitresKilometer(_desDriverDisplay.CurrentFuelConsumptionText);
            }
        }

        private void SetAverageFuelConsumption(DataBusObject data)
        {
            if (ObjectUtil.IsNull(_desDriverDisplay.AverageFuelConsumptionText))
            {
                return;
            }

            _averageFuelConsumption = data.Id.Equals(DataBusKey.AverageFuelConsumption)
                ? (float) data.Value
                : _averageFuelConsumption;

            // Uses the same three-way choice as current consumption, but keyed on the mean speed
            // flag.
            if (_sufficientMeanSpeed)
            {
                SetFuelConsumption(_desDriverDisplay.AverageFuelConsumptionText, _averageFuelConsumption);
            }
            else if (_isEngineRunning || _isIgnitionKey || ((_keyState == 0) && !_isEngineRunning))
            {
                _desDriverDisplay.AverageFuelConsumptionText.text = string.Empty;
            }
            else
            {
                ShutOffLitresKilometer(_desDriverDisplay.AverageFuelConsumptionText);
            }
        }

        private void ShutOffLitresKilometer(Text text)
        {
            text.text = string.Empty;
        }

        /// <summary>
        /// The "####000" format rounds to a whole number with at least three digits: 5 becomes
        /// "005" and 1234.6 becomes "1235". When the visibility test fails, the field is blank.
        /// </summary>
        private void SetKilometer(Text kmText, float kilometer)
        {
            if (_isEngineRunning || _isIgnitionKey || ((_keyState == 0) && !_isEngineRunning))
            {
                kmText.text = kilometer
                    .ToString("####000",
                        CultureInfo.InvariantCulture);
            }
            else
            {
                ShutOffKilometer(kmText);
            }
        }

        private void ShutOffKilometer(Text text)
        {
            text.text = string.Empty;
        }

        /// <summary>
        /// "#00.0" keeps one decimal and at least two integer digits: 7.26 becomes "07.3" and
        /// 123.44 becomes "123.4".
        /// </summary>
        private void SetFuelConsumption(Text litresText, float fuelConsumption)
        {
            if (_isEngineRunning || _isIgnitionKey || ((_keyState == 0) && !_isEngineRunning))
            {
                litresText.text = fuelConsumption.ToString("#00.0",
                    CultureInfo.InvariantCulture);
            }
            else
            {
                ShutOffLitres(litresText);
            }
        }

        private void ShutOffLitres(Text ledLitres)
        {
            ledLitres.text = string.Empty;
        }

        private void SetTimeTravel(DataBusObject data)
        {
            if (ObjectUtil.IsNull(_desDriverDisplay.TimeTravelText))
            {
                return;
            }

            // The cached seconds are passed to the float overload, which applies the visibility
            // test and formats the text.
            _timeTravel = data.Id.Equals(DataBusKey.TimeTravelInSeconds) ? (float) data.Value : _timeTravel;

            SetTimeTravel(_timeTravel);
        }

        private void SetTimeTravel(float timeInSeconds)
        {
            if (_isEngineRunning || _isIgnitionKey || ((_keyState == 0) && !_isEngineRunning))
            {
                var time = TimeSpan.FromSeconds(timeInSeconds);

                // Hours come from TotalHours truncated to an int, so they do not wrap at 24, and
                // seconds are dropped. For example, 5400 s gives "01:30" and 90000 s gives
                // "25:00".
                _desDriverDisplay.TimeTravelText.text = $"{(int) time.TotalHours:00}:{time.Minutes:00}";
            }
            else
            {
                _desDriverDisplay.TimeTravelText.text = string.Empty;
            }
        }
    }
}
