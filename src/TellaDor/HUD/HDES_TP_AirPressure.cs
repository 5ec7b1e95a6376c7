/*
 * Holds the two air pressure needles and a float offset for each, as the scene sets them.
 */
namespace TellaDor.HUD
{
    public class HDES_TP_AirPressure : AbstractHComponentDescriptor
    {
        public Needle AirPressureMainNeedle = new Needle();
        public Needle AirPressureSecondaryNeedle = new Needle();
        public float MainNeedleOffset;
        public float SecondaryNeedleOffset;
    }
}
