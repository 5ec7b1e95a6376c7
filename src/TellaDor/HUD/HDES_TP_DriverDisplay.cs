/*
 * Holds the seven Text fields of the driver display; the scene gives each one a child node named
 * after the field.
 */
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_TP_DriverDisplay : AbstractHComponentDescriptor
    {
        public Text OdometerText;
        public Text AutonomyText;
        public Text DistanceTraveledText;
        public Text AverageDistanceText;
        public Text CurrentFuelConsumptionText;
        public Text AverageFuelConsumptionText;
        public Text TimeTravelText;
    }
}
