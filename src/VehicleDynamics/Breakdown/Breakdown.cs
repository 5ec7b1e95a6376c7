namespace VehicleDynamics.Breakdown
{
    public enum Id
    {
        /// <summary>
        /// None is the default value (0) for an unset field of this type.
        /// </summary>
        None,
        LightsFailure
    }

    /// <summary>
    /// A failure of the vehicle, written on the data bus when it starts or ends.
    /// </summary>
    public class Breakdown
    {
        public Id Id;
        public bool IsBrokenDown;
    }
}
