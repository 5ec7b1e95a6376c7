/*
 * Holds the fifteen lamp and background Image references of the lights panel. The scene gives each
 * one a child node named after the field and gives the two RPM backgrounds named sprites.
 */
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_TP_Lights : AbstractHComponentDescriptor
    {
        public Image BeamLights;
        public Image FullBeamLights;
        public Image PositionLights;
        public Image FrontFogLights;
        public Image RearFogLights;
        public Image Warning;
        public Image LeftBlinker;
        public Image RightBlinker;
        public Image lightsFailure;
        public Image DayBackground;
        public Image NightBackground;
        public Image CentralPanelBus;
        public Image CentralPanelTruck;
        public Image RPMBusBackground;
        public Image RPMBVanBackground;
    }
}
