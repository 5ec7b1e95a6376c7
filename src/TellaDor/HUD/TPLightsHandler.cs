/*
 * Drives the lamp indicators, turn-signal arrows and backgrounds of a dashboard panel from values
 * on the data bus. Bus subscriptions feed ApplyOnPanel for the lamps, IndicatorsAnimation for the
 * ignition key, IsEngineRunning for the engine and SetBackgroundPanel for the vehicle info, while
 * Update polls the bus every frame for the blinkers and the day or night look. The panel counts as
 * live when the engine runs or the key is at position 0. The fields _keyState, _isEngineRunning
 * and _isInitialAnimation are shared by all these paths and decide whether lamps follow the bus or
 * are forced off. Blinkers flash through coroutines that end themselves when their flag is
 * cleared, and the RPM background sprite is swapped between its _Day and _Night names in a sprite
 * atlas that arrives through a callback.
 */
using System.Collections.Generic;
using DataBus;
using DG.Tweening;
using DALTETEC.Utils;
using TellaDor.Services;
using TellaDor.Utils;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace TellaDor.HUD
{
    /// <summary>
    /// The handler of the back light side of the middle panel
    /// </summary>
    public class TPLightsHandler : TruckPanelHandler
    {

        #region Variables
        /// <summary>
        /// The value used for "FLASH" a figure
        /// </summary>
        private const float BlinkRate = 0.3f;

        /// <summary>
        /// This parameter is a bool to indicate if the Left Light is blinking
        /// </summary>
        private bool _isLeftBlinking;
        /// <summary>
        /// This parameter is a bool to indicate if the Right Light is blinking
        /// </summary>
        private bool _isRightBlinking;

        /// <summary>
        /// Set from the engine value on the bus; together with _keyState it decides whether the
        /// panel is live, meaning the engine is running or the key is at 0.
        /// </summary>
        private bool _isEngineRunning;
        /// <summary>
        /// Last IsBrokenDown value of a LightsFailure breakdown, kept so DisplayIndicators can
        /// restore the failure lamp after the panel has been forced off.
        /// </summary>
        private bool _isLightsFailure;
        /// <summary>
        /// Chooses between the bus and truck central panel in SetBackground; it is set from the
        /// vehicle info.
        /// </summary>
        private bool _isBus;
        /// <summary>
        /// Dashboard sprite atlas. It stays null until the GUI service returns it or its callback
        /// runs, and every sprite swap checks it first.
        /// </summary>
        private UnityEngine.U2D.SpriteAtlas atlas;

        /// <summary>
        /// This parameter is to store the coroutine of the right light
        /// </summary>
        /// using it lets the user STOP light coroutine
        private IEnumerator<float> _rightBlinkCoroutine;
        /// <summary>
        /// This parameter is to store the coroutine of the left light
        /// </summary>
        /// using it lets the user STOP light coroutine
        private IEnumerator<float> _leftBlinkCoroutine;

        /// <summary>
        /// True for the length of the self-test; while it is set, CheckBlinkers stops any blinking.
        /// </summary>
        private bool _isInitialAnimation;
        /// <summary>
        /// The lamp self-test, stored so that turning the key off stops it
        /// </summary>
        private IEnumerator<float> _initialAnimationCoroutine;

        /// <summary>
        /// Sprite-name suffixes swapped by string replacement to move an RPM background between its
        /// day and night sprites.
        /// </summary>
        private const string DaySuffix = "_Day";
        private const string NightSuffix = "_Night";

        /// <summary>
        /// Descriptor on the same GameObject that holds every image this handler drives; the
        /// optional images are checked for null before each use.
        /// </summary>
        private HDES_TP_Lights _descLights;
        /// <summary>
        /// Selects which RPM background is shown; types other than Bus and Van hide both.
        /// </summary>
        private RPMType _rpmType;

        /// <summary>
        /// Inits class
        /// </summary>
        [Inject]
        private void Initialize()
        {
            // Zenject runs this on injection. The atlas may come back directly or later through
            // HandleOnAtlasReady; either way it lands in the same field.
            atlas = _guiService.GetSpriteAtlas("HUD_VehicleDashboardAtlas.spriteatlas", HandleOnAtlasReady);
        }

        private void HandleOnAtlasReady(Object commonAtlas)
        {
            // Only stores the atlas; the day and night sprite swaps in SetBackground begin on the
            // next Update once this field is non-null.
            atlas = (UnityEngine.U2D.SpriteAtlas)commonAtlas;
        }


        /// <summary>
        /// It gets the references of sprites to draw
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descLights = GetComponent<HDES_TP_Lights>();
            base.InitializeComponent(screen, descriptor);
        }

        /// <summary>
        /// It fills the dictionary with basic references needed for drawing
        /// </summary>
        protected override void InitDict()
        {
            base.InitDict();
            // Each lamp image is registered under its bus key. The fog and warning lamps are added
            // only when the descriptor has them, under the same null checks that guard their
            // subscriptions in SubscribeToBus.
            AddSprite(DataBusKey.BeamLights, _descLights.BeamLights);
            AddSprite(DataBusKey.FullBeamLights, _descLights.FullBeamLights);
            AddSprite(DataBusKey.PositionLights, _descLights.PositionLights);
            if (_descLights.FrontFogLights != null)
            {
                AddSprite(DataBusKey.FrontFogLights, _descLights.FrontFogLights);
            }
            if (_descLights.RearFogLights != null)
            {
                AddSprite(DataBusKey.RearFogLights, _descLights.RearFogLights);
            }
            if (_descLights.Warning != null)
            {
                AddSprite(DataBusKey.WarningLights, _descLights.Warning);
            }
        }
        /// <summary>
        /// It is suscribed to the required members from the databus
        ///</summary>
        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();
            // Every lamp key routes to ApplyOnPanel, which shows the new value only while the
            // panel is live.
            databus.SubscribeOnChangeValue(DataBusKey.BeamLights, ApplyOnPanel);
            databus.SubscribeOnChangeValue(DataBusKey.FullBeamLights, ApplyOnPanel);
            databus.SubscribeOnChangeValue(DataBusKey.PositionLights, ApplyOnPanel);
            if (_descLights.FrontFogLights != null)
            {
                databus.SubscribeOnChangeValue(DataBusKey.FrontFogLights, ApplyOnPanel);
            }
            if (_descLights.RearFogLights != null)
            {

                databus.SubscribeOnChangeValue(DataBusKey.RearFogLights, ApplyOnPanel);
            }
            if (_descLights.Warning != null)
            {
                databus.SubscribeOnChangeValue(DataBusKey.WarningLights, ApplyOnPanel);
            }
            // The breakdown handler is needed only when a lights-failure lamp exists to show the
            // result.
            if (_descLights.lightsFailure != null)
            {
                databus.SubscribeOnWriteValue(DataBusKey.Breakdown, OnVehicleBreakdown);
            }
            // Key, engine and vehicle-info changes drive the self-test, the switch between live
            // and off, and the backgrounds.
            databus.SubscribeOnChangeValue(DataBusKey.IgnitionKey, IndicatorsAnimation);
            databus.SubscribeOnChangeValue(DataBusKey.EngineRunning, IsEngineRunning);
            databus.SubscribeOnChangeValue(DataBusKey.VehicleStaticInfo, SetBackgroundPanel);
        }

        /// <summary>
        /// It is unsuscribes to the required members from the databus
        /// </summary>
        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();
            // Each unsubscription sits under the same condition as its subscription, so the pairs
            // match for any descriptor.
            databus.UnsubscribeOnChangeValue(DataBusKey.BeamLights, ApplyOnPanel);
            databus.UnsubscribeOnChangeValue(DataBusKey.FullBeamLights, ApplyOnPanel);
            databus.UnsubscribeOnChangeValue(DataBusKey.PositionLights, ApplyOnPanel);
            if (_descLights.FrontFogLights != null)
            {
                databus.UnsubscribeOnChangeValue(DataBusKey.FrontFogLights, ApplyOnPanel);
            }
            if (_descLights.RearFogLights != null)
            {
                databus.UnsubscribeOnChangeValue(DataBusKey.RearFogLights, ApplyOnPanel);
            }
            if (_descLights.Warning != null)
            {
                databus.UnsubscribeOnChangeValue(DataBusKey.WarningLights, ApplyOnPanel);
            }
            if (_descLights.lightsFailure != null)
            {
                databus.UnsubscribeOnWriteValue(DataBusKey.Breakdown, OnVehicleBreakdown);
            }
            databus.UnsubscribeOnChangeValue(DataBusKey.EngineRunning, IsEngineRunning);
            databus.UnsubscribeOnChangeValue(DataBusKey.IgnitionKey, IndicatorsAnimation);
            databus.UnsubscribeOnChangeValue(DataBusKey.VehicleStaticInfo, SetBackgroundPanel);
        }

        /// <summary>
        /// Sets the initial values
        /// </summary>
        protected override void SetInitialValues()
        {
            base.SetInitialValues();

            // Vehicle 0 from the vehicle database is passed to GetValue together with the key. The
            // result is fed straight to SetBackgroundPanel as if it had come from the bus.
            var truck = vehicledb.GetById(0);
            SetBackgroundPanel(new DataBusObject(DataBusKey.VehicleStaticInfo,
               GetValue<VehicleDatabase.UserVehicleHelper>(DataBusKey.VehicleStaticInfo, truck)));
            // _keyState starts at -1, so all lamps start dark until a key or engine change
            // arrives.
            ForceDisplayIndicators(false);
        }

        /// <summary>
        /// Displays all the indicator lights with the initial values according to the vehicle
        /// </summary>
        private void DisplayIndicators(bool state)
        {
            // Each lamp is set from GetValue for its own key, with state passed alongside it.
            SetActive(_descLights.BeamLights, GetValue(DataBusKey.BeamLights, state));
            SetActive(_descLights.FullBeamLights, GetValue(DataBusKey.FullBeamLights, state));
            SetActive(_descLights.PositionLights, GetValue(DataBusKey.PositionLights, state));
            if (_descLights.FrontFogLights != null)
            {
                SetActive(_descLights.FrontFogLights, GetValue(DataBusKey.FrontFogLights, state));
            }

            if (_descLights.RearFogLights != null)
            {
                SetActive(_descLights.RearFogLights, GetValue(DataBusKey.RearFogLights, state));
            }

            if (_descLights.Warning != null)
            {
                SetActive(_descLights.Warning, GetValue(DataBusKey.WarningLights, state));
            }
            {
                // Unlike the optional lamps, both blinker arrows are set without a null check.
                SetActive(_descLights.LeftBlinker, GetValue(DataBusKey.LeftBlinkerLights, state));
                SetActive(_descLights.RightBlinker, GetValue(DataBusKey.RightBlinkerLights, state));
            }
            if (_descLights.lightsFailure != null)
            {
                // Uses the cached flag because breakdowns arrive through OnVehicleBreakdown, not
                // through a bus value read here.
                SetActive(_descLights.lightsFailure, _isLightsFailure);
            }
        }

        /// <summary>
        /// Forces to the selected value the indicator lights when the motor is running or not and when the key is active or not
        /// </summary>
        /// <param name="state"></param>
        private void ForceDisplayIndicators(bool state)
        {
            // Ignores the bus entirely: true lights every lamp for the self-test, and false blanks
            // the panel when the key is off.
            SetActive(_descLights.BeamLights, state);
            SetActive(_descLights.FullBeamLights, state);
            SetActive(_descLights.PositionLights, state);
            if (_descLights.FrontFogLights != null)
            {
                SetActive(_descLights.FrontFogLights, state);
            }

            if (_descLights.RearFogLights != null)
            {
                SetActive(_descLights.RearFogLights, state);
            }

            if (_descLights.Warning != null)
            {
                SetActive(_descLights.Warning, state);
            }
            {
                SetActive(_descLights.LeftBlinker, state);
                SetActive(_descLights.RightBlinker, state);
            }
            if (_descLights.lightsFailure != null)
            {
                SetActive(_descLights.lightsFailure, state);
            }
        }

        /// <summary>
        /// Display the state of the key
        /// </summary>
        /// <param name="dataBusObject"></param>
        private void IndicatorsAnimation(DataBusObject dataBusObject)
        {
            // The cast assumes the key value is an int. Any position other than 0 and -1 leaves
            // the lamps as they are.
            _keyState = (int)dataBusObject.Value;
            // Key position 0 with the engine stopped starts the two second lamp self-test;
            // position -1 stops it and turns every lamp off.
            if (_keyState == 0 && !_isEngineRunning)
            {
                // Stored so that a later key-off can stop the test; the coroutine clears
                // _isInitialAnimation itself when it runs to the end.
                _initialAnimationCoroutine = InitialAnimation(2);
                coroutineService.StartCoroutine(this, _initialAnimationCoroutine);
                return;
            }

            if (_keyState == -1)
            {
                if (_initialAnimationCoroutine != null)
                {
                    // Stopping the test early skips its last steps, so the flag is cleared and the
                    // lamps are blanked here instead.
                    coroutineService.StopCoroutine(this, _initialAnimationCoroutine);
                }
                _isInitialAnimation = false;
                ForceDisplayIndicators(false);
            }
        }


        /// <summary>
        /// It displays the initial animation of the dashboard lights.
        /// </summary>
        /// <param name="seconds"></param>
        /// <returns></returns>
        private IEnumerator<float> InitialAnimation(float seconds)
        {
            // Setting the flag first makes CheckBlinkers stop any running blinkers for the
            // duration of the test.
            _isInitialAnimation = true;
            ForceDisplayIndicators(true);
            // With seconds = 2, every lamp stays lit for two seconds before the panel is redrawn.
            yield return CoroutineUtils.WaitForSeconds(seconds);
            // DisplayIndicators rather than ForceDisplayIndicators(false), so lamps that are
            // switched on stay lit after the test.
            DisplayIndicators(false);
            _isInitialAnimation = false;
        }

        /// <summary>
        /// It switches the state of the indicators whether the engine is running or not.
        /// </summary>
        /// <param name="dataBusObject"></param>
        private void IsEngineRunning(DataBusObject dataBusObject)
        {
            // The cast assumes a bool value.
            _isEngineRunning = (bool)dataBusObject.Value;

            // When the engine stops with the key off, everything is blanked. Any other case
            // redraws the lamps from the bus; for example, the engine stopping with the key at 0
            // leads to DisplayIndicators.
            if (_keyState == -1 && !_isEngineRunning)
            {
                ForceDisplayIndicators(false);
                return;
            }


            DisplayIndicators(false);
        }

        /// <summary>
        /// Sets the background panel of the dashboard.
        /// </summary>
        /// <param name="databusobject"></param>
        private void SetBackgroundPanel(DataBusObject databusobject)
        {
            // Values of any other type are ignored, which leaves _isBus and _rpmType unchanged.
            if (databusobject.Value is VehicleDatabase.UserVehicleHelper)
            {
                var vehicle = databusobject.Value as  VehicleDatabase.UserVehicleHelper;
                _isBus = vehicle.IsBus();
                _rpmType = vehicle.HudData.RPMType;
                
                // Without an atlas this call returns without loading the RPM background;
                // HandleOnAtlasReady only stores the atlas and does not call LoadRPMBackground.
                if (ObjectUtil.IsNull(atlas))
                {
                    atlas = _guiService.GetSpriteAtlas("HUD_VehicleDashboardAtlas.spriteatlas", HandleOnAtlasReady);
                    return;
                }
                
                LoadRPMBackground();               
            }
        }
        
        /// <summary>
        /// Shows the day sprite of the RPM background that matches _rpmType and disables the other
        /// one; for other types both are disabled. Returns early when there is no descriptor or
        /// atlas.
        /// </summary>
        private void LoadRPMBackground()
        {
            if (ObjectUtil.IsNull(_descLights) || ObjectUtil.IsNull(atlas))
            {
                return;
            }

            if (_rpmType == RPMType.Bus)
            {
                if (ObjectUtil.IsNotNull(_descLights.RPMBusBackground) && ObjectUtil.IsNotNull(_descLights.RPMBusBackground.sprite))
                {
                    // The sprite name is turned into its day form and passed through
                    // RemoveCloneSuffix before the atlas lookup; for example, a sprite named
                    // RPM_Night becomes RPM_Day. A name without _Night changes only in that suffix
                    // step.
                    _descLights.RPMBusBackground.sprite = atlas.GetSprite(_descLights.RPMBusBackground.sprite.name.Replace(NightSuffix, DaySuffix).RemoveCloneSuffix());
                    _descLights.RPMBusBackground.enabled = true;
                }
                if (ObjectUtil.IsNotNull(_descLights.RPMBVanBackground))
                {
                    // Only the background that matches the RPM type is enabled; the other one
                    // is switched off.
                    _descLights.RPMBVanBackground.enabled = false;
                }
            }
            else if (_rpmType == RPMType.Van)
            {
                if (ObjectUtil.IsNotNull(_descLights.RPMBVanBackground) && ObjectUtil.IsNotNull(_descLights.RPMBVanBackground.sprite))
                {
                    _descLights.RPMBVanBackground.sprite = atlas.GetSprite(_descLights.RPMBVanBackground.sprite.name.Replace(NightSuffix, DaySuffix).RemoveCloneSuffix());
                    _descLights.RPMBVanBackground.enabled = true;
                }
                if (ObjectUtil.IsNotNull(_descLights.RPMBusBackground))
                {
                    _descLights.RPMBusBackground.enabled = false;
                }
            }
            else
            {
                if (ObjectUtil.IsNotNull(_descLights.RPMBusBackground))
                {
                    _descLights.RPMBusBackground.enabled = false;
                }
                if (ObjectUtil.IsNotNull(_descLights.RPMBVanBackground))
                {
                    _descLights.RPMBVanBackground.enabled = false;
                }
            }
        }

        /// <summary>
        /// Displays the red "Lights failure" indicator 
        /// </summary>
        /// <param name="dataBusObject"></param>
        private void OnVehicleBreakdown(DataBusObject dataBusObject)
        {
            // The outer if has no braces, so its body is the inner if. The final hide therefore
            // runs when the value is not a Breakdown or the panel is not live.
            if (dataBusObject.Value is VehicleDynamics.Breakdown.Breakdown)
                if (_isEngineRunning || (_keyState == 0 && !_isEngineRunning))
                {
                    // Breakdowns of other kinds return without touching the lamp.
                    if (((VehicleDynamics.Breakdown.Breakdown)dataBusObject.Value).Id != VehicleDynamics.Breakdown.Id.LightsFailure)
                    {
                        return;
                    }
                    // Cached so that DisplayIndicators can restore the lamp whenever the panel is
                    // redrawn.
                    _isLightsFailure = ((VehicleDynamics.Breakdown.Breakdown)dataBusObject.Value).IsBrokenDown;
                    SetActive(_descLights.lightsFailure, _isLightsFailure);
                    return;
                }
            // The cached flag is left as it is, so a failure recorded earlier reappears the next
            // time DisplayIndicators runs.
            SetActive(_descLights.lightsFailure, false);
        }

        /// <summary>
        /// Both checks poll the bus every frame instead of waiting for change events.
        /// </summary>
        private void Update()
        {
            CheckBlinkers();
            SetBackground();
        }

        private void SetBackground()
        {
            // Read before the descriptor check. Only the beam, full-beam, fog and position lamps
            // count here, not the blinkers or the warning lamp.
            var anyLightOn = IsAnyLightOn();
            if (ObjectUtil.IsNull(_descLights))
            {
                return;
            }
            
            if (ObjectUtil.IsNotNull(_descLights.DayBackground))
            {
                // One of the day and night backgrounds is active and the other is not.
                SetActive(_descLights.DayBackground, !anyLightOn);
            }
            if (ObjectUtil.IsNotNull(_descLights.NightBackground))
            {
                SetActive(_descLights.NightBackground, anyLightOn);
            }

            if (_isBus)
            {
                if (ObjectUtil.IsNotNull(_descLights.CentralPanelBus))
                {
                    SetActive(_descLights.CentralPanelBus, true);
                }
                if (ObjectUtil.IsNotNull(_descLights.CentralPanelTruck))
                {
                    SetActive(_descLights.CentralPanelTruck, false);
                }
            }
            else
            {
                if (ObjectUtil.IsNotNull(_descLights.CentralPanelBus))
                {
                    SetActive(_descLights.CentralPanelBus, false);
                }
                if (ObjectUtil.IsNotNull(_descLights.CentralPanelTruck))
                {
                    SetActive(_descLights.CentralPanelTruck, true);
                }
            }

            // Runs every frame: with any light on, the sprite name of the matching RPM background
            // is switched to _Night, otherwise to _Day, and the other type's background is
            // disabled. Unlike LoadRPMBackground, this never enables the matching background.
            if (ObjectUtil.IsNotNull(atlas))
            {
                if (_rpmType == RPMType.Bus && ObjectUtil.IsNotNull(_descLights.RPMBusBackground))
                {
                    if (anyLightOn)
                    {
                        _descLights.RPMBusBackground.sprite = atlas.GetSprite(_descLights.RPMBusBackground.sprite.name.Replace(DaySuffix, NightSuffix).RemoveCloneSuffix());
                    }
                    else
                    {
                        _descLights.RPMBusBackground.sprite = atlas.GetSprite(_descLights.RPMBusBackground.sprite.name.Replace(NightSuffix, DaySuffix).RemoveCloneSuffix());
                    }
                    
                    if (ObjectUtil.IsNotNull(_descLights.RPMBVanBackground))
                    {
                        _descLights.RPMBVanBackground.enabled = false;
                    }
                }
                else if (_rpmType == RPMType.Van && ObjectUtil.IsNotNull(_descLights.RPMBVanBackground))
                {
                    if (anyLightOn)
                    {
                        _descLights.RPMBVanBackground.sprite = atlas.GetSprite(_descLights.RPMBVanBackground.sprite.name.Replace(DaySuffix, NightSuffix).RemoveCloneSuffix());
                    }
                    else
                    {
                        _descLights.RPMBVanBackground.sprite = atlas.GetSprite(_descLights.RPMBVanBackground.sprite.name.Replace(NightSuffix, DaySuffix).RemoveCloneSuffix());
                    }
                    
                    if (ObjectUtil.IsNotNull(_descLights.RPMBusBackground))
                    {
                        _descLights.RPMBusBackground.enabled = false;
                    }
                }
            }
        }

        private bool IsAnyLightOn()
        {
            // Stops at the first lamp that is on; keys not present on the bus count as off.
            return TryRead(DataBusKey.BeamLights) || TryRead(DataBusKey.FullBeamLights) || TryRead(DataBusKey.FrontFogLights) || TryRead(DataBusKey.RearFogLights) || TryRead(DataBusKey.PositionLights);
        }

        private bool TryRead(DataBusKey id)
        {
            DataBusObject dataBusObject;
            // False when the key cannot be read. Otherwise the stored value is unboxed as bool,
            // which throws if it holds another type or null.
            return databus.TryRead(id, out dataBusObject) && (bool) dataBusObject.Value;
        }

        /// <summary>
        /// Starts at -1, the key-off position, so the panel is not live until the key or the engine
        /// reports otherwise.
        /// </summary>
        private int _keyState = -1;
        /// <summary>
        /// Controls the blink of the right or left lights, depending the activated one
        /// </summary>
        private void CheckBlinkers()
        {
            // Blinkers run only outside the self-test and while the panel is live; every other
            // case falls through to the shutdown below.
            if (!_isInitialAnimation)
            {
                // Equivalent to the engine running or the key being at 0.
                if (_isEngineRunning || (_keyState == 0 && !_isEngineRunning))
                {
                    var leftSignalOn = TryRead(DataBusKey.LeftBlinkerLights);
                    var rightSignalOn = TryRead(DataBusKey.RightBlinkerLights);
                    var warningSignalOn = TryRead(DataBusKey.WarningLights);

                    // Clearing a flag is how a blink coroutine is ended gently: it sees the flag
                    // when it next wakes, hides its arrow and finishes. A side keeps blinking
                    // while either its own signal or the warning signal is on.
                    if (_isLeftBlinking && !(leftSignalOn || warningSignalOn))
                    {
                        _isLeftBlinking = false;
                    }
                    if (_isRightBlinking && !(rightSignalOn || warningSignalOn))
                    {
                        _isRightBlinking = false;
                    }
                    // LeftBlink sets _isLeftBlinking itself, so this check prevents a second
                    // coroutine only once the first one has run.
                    if (leftSignalOn && !_isLeftBlinking)
                    {
                        _leftBlinkCoroutine = LeftBlink(BlinkRate);
                        coroutineService.StartCoroutine(this, _leftBlinkCoroutine);
                    }
                    if (rightSignalOn && !_isRightBlinking)
                    {
                        _rightBlinkCoroutine = RightBlink(BlinkRate);
                        coroutineService.StartCoroutine(this, _rightBlinkCoroutine);
                    }
                    // Hazard lights restart both sides together so they flash in step. For
                    // example, with the left side already blinking and the right not, turning
                    // warning on stops both and starts a fresh pair. Once both flags are set, this
                    // branch is skipped.
                    if (warningSignalOn && (!_isLeftBlinking || !_isRightBlinking))
                    {
                        if (_leftBlinkCoroutine != null)
                        {
                            coroutineService.StopCoroutine(this, _leftBlinkCoroutine);
                        }

                        if (_rightBlinkCoroutine != null)
                        {
                            coroutineService.StopCoroutine(this, _rightBlinkCoroutine);
                        }
                        _leftBlinkCoroutine = LeftBlink(BlinkRate);
                        coroutineService.StartCoroutine(this, _leftBlinkCoroutine);
                        _rightBlinkCoroutine = RightBlink(BlinkRate);
                        coroutineService.StartCoroutine(this, _rightBlinkCoroutine);
                    }
                    return;
                }
            }
            // Stopped coroutines never reach their closing SetActive(false), so the flags are
            // cleared and the arrows hidden here.
            if (_isLeftBlinking || _isRightBlinking)
            {
                if (_leftBlinkCoroutine != null)
                {
                    coroutineService.StopCoroutine(this, _leftBlinkCoroutine);
                }
                if (_rightBlinkCoroutine != null)
                {
                    coroutineService.StopCoroutine(this, _rightBlinkCoroutine);
                }
                _isRightBlinking = false;
                _isLeftBlinking = false;
                SetActive(_descLights.LeftBlinker, false);
                SetActive(_descLights.RightBlinker, false);
            }
        }

        /// <summary>
        /// Display the values with the image associated in the panel
        /// </summary>
        /// <param name="dataBusObject"></param>
        protected override void ApplyOnPanel(DataBusObject dataBusObject)
        {
            // While the panel is not live, bus changes are not shown; every image stored under the
            // key in sprites is hidden instead.
            if (_isEngineRunning || (_keyState == 0 && !_isEngineRunning))
            {
                base.ApplyOnPanel(dataBusObject);
                return;
            }
            foreach (Image image in sprites[dataBusObject.Id])
                SetActive(image, false);
        }

        /// <summary>
        /// "Flashes" the left arrow image of the dashboard
        /// </summary>
        /// <param name="blinkRate"></param>
        /// <returns></returns>
        private IEnumerator<float> LeftBlink(float blinkRate)
        {
            // Starts dark, then flips after each wait. With BlinkRate at 0.3 s, the arrow is lit
            // for 0.3 s and dark for 0.3 s, a cycle of 0.6 s.
            bool lastStatus = false;
            SetActive(_descLights.LeftBlinker, false);
            // The flag is set here rather than in CheckBlinkers, so a side counts as blinking only
            // once its coroutine has run.
            _isLeftBlinking = true;
            while (_isLeftBlinking)
            {
                lastStatus = !lastStatus;
                SetActive(_descLights.LeftBlinker, lastStatus);
                yield return CoroutineUtils.WaitForSeconds(blinkRate);
            }
            // Reached only when _isLeftBlinking is cleared, not when the coroutine is stopped from
            // outside.
            SetActive(_descLights.LeftBlinker, false);
        }
        /// <summary>
        /// "Flashes" the right arrow image of the dashboard
        /// </summary>
        /// <param name="blinkRate"></param>
        /// <returns></returns>
        private IEnumerator<float> RightBlink(float blinkRate)
        {
            // Same loop as LeftBlink, driving the right arrow with _isRightBlinking.
            bool lastStatus = false;
            SetActive(_descLights.RightBlinker, false);
            _isRightBlinking = true;
            while (_isRightBlinking)
            {
                lastStatus = !lastStatus;
                SetActive(_descLights.RightBlinker, lastStatus);
                yield return CoroutineUtils.WaitForSeconds(blinkRate);
            }
            // Reached only when _isRightBlinking is cleared.
            SetActive(_descLights.RightBlinker, false);
        }

        /// <summary>
        /// Stops the coroutines and clears their references
        /// </summary>
        private void OnDestroy()
        {
            // Calls MonoBehaviour.StopAllCoroutines, then drops the references to the blink
            // enumerators.
            StopAllCoroutines();
            _leftBlinkCoroutine = null;
            _rightBlinkCoroutine = null;
        }

        #endregion Methods
    }
}
