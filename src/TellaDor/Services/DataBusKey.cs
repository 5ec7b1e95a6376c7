namespace TellaDor.Services
{
    /// <summary>
    /// The keys the vehicle writes on the data bus and the dashboard reads.
    /// </summary>
    public enum DataBusKey
    {
        VehicleStaticInfo,
        IgnitionKey,
        EngineRunning,
        BrakePressure,
        Odometer,
        Autonomy,
        TimeTravelInSeconds,
        DistanceTraveled,
        AverageVelocity,
        FuelConsumption,
        AverageFuelConsumption,
        SufficientSpeed,
        SufficientMeanSpeed,
        BeamLights,
        FullBeamLights,
        PositionLights,
        FrontFogLights,
        RearFogLights,
        WarningLights,
        LeftBlinkerLights,
        RightBlinkerLights,
        Breakdown
    }
}

namespace TellaDor.Constants
{
}
