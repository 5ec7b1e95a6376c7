using TellaDor.Services;
using UnityEngine.UI;
using Xunit;
using static Started;

public class AirPressureTests
{
    [Fact]
    public void NeedlesEaseToThePressureAnglePlusTheirOffsets()
    {
        var host = Host("frames 1", "set EngineRunning true", "set IgnitionKey 0", "set BrakePressure 8.0", "frames 5");
        // Under way from rest at 135 degrees; 8 bar of 0..10 over 135..-135 is -81, read back as 279,
        // and the secondary needle adds 0.5 bar.
        Assert.InRange(Angle("MainNeedle"), 1f, 134f);
        host.Execute("frames 100");
        Assert.Equal(279f, Angle("MainNeedle"), 0.5f);
        // The secondary needle reads 8.5 bar: 135 - 270 × 0.85 = -94.5, read back as 265.5.
        Assert.Equal(265.5f, Angle("SecondaryNeedle"), 0.5f);
        // From 279 (-81) toward 9 bar (-108) the needle takes the short way.
        host.Execute("set BrakePressure 9.0");
        host.Execute("frames 1");
        // The lower bound is the 9 bar angle, -108 read back as 252, so the needle has moved
        // toward it without passing it.
        Assert.InRange(Angle("MainNeedle"), 252f, 278.9f);
    }

    [Fact]
    public void KeyOffOrEngineOffSendsTheNeedlesToZeroAndTheKeyAloneDoesNotMoveThem()
    {
        var host = Host("frames 1", "set EngineRunning true", "set IgnitionKey 0", "set BrakePressure 8.0", "frames 100",
            "set IgnitionKey -1", "frames 100");
        Assert.Equal(135f, Angle("MainNeedle"), 0.5f);
        host.Execute("set IgnitionKey 0");
        host.Execute("frames 100");
        Assert.Equal(279f, Angle("MainNeedle"), 0.5f);
        host.Execute("set EngineRunning false");
        host.Execute("frames 100");
        Assert.Equal(135f, Angle("MainNeedle"), 0.5f);
        Assert.Equal(135f, Angle("SecondaryNeedle"), 0.5f);
        // With the engine off, turning the key off and back to 0 leaves the needles at rest.
        host.Execute("set IgnitionKey -1");
        host.Execute("set IgnitionKey 0");
        host.Execute("frames 100");
        Assert.Equal(135f, Angle("MainNeedle"), 0.5f);
        // The engine stalling while the needles still rise sends them back as well.
        host.Execute("set EngineRunning true");
        host.Execute("frames 5");
        host.Execute("set EngineRunning false");
        host.Execute("frames 150");
        Assert.Equal(135f, Angle("MainNeedle"), 0.5f);
    }
}

public class DriverDisplayTests
{
    private static string Text(string name) => Get<Text>(name).text;

    [Fact]
    public void FieldsAreWrittenInTheirFormats()
    {
        Host("frames 1", "set EngineRunning true", "set SufficientMeanSpeed true", "set SufficientSpeed true",
            "set Odometer 12345.6", "set Autonomy 1500.0", "set DistanceTraveled 7.6", "set AverageVelocity 55.4",
            "set FuelConsumption 3.456", "set AverageFuelConsumption 28.04", "set TimeTravelInSeconds 93784.0");
        // The odometer rounds to whole units: 12345.6 gives 12346.
        Assert.Equal("12346", Text("OdometerText"));
        // A range of 1500 is above 999 and shows as three dashes.
        Assert.Equal("---", Text("AutonomyText"));
        // Distance and mean speed are rounded and padded to three digits: 7.6 gives 008, 55.4
        // gives 055.
        Assert.Equal("008", Text("DistanceTraveledText"));
        Assert.Equal("055", Text("AverageDistanceText"));
        // Fuel use keeps two integer digits and one decimal: 3.456 gives 03.5.
        Assert.Equal("03.5", Text("CurrentFuelConsumptionText"));
        Assert.Equal("28.0", Text("AverageFuelConsumptionText"));
        // Time is hours and minutes, not wrapped at a day: 93784 s is 26 h 3 min 4 s.
        Assert.Equal("26:03", Text("TimeTravelText"));
    }

    [Fact]
    public void FuelUseIsBlankBelowSufficientSpeedAndRangeIsANumberUpTo999()
    {
        Host("frames 1", "set EngineRunning true", "set SufficientSpeed true", "set FuelConsumption 3.456",
            "set SufficientSpeed false", "set SufficientMeanSpeed true", "set Autonomy 999.0");
        // Blank although 3.456 was written, since SufficientSpeed was then set false.
        Assert.Equal("", Text("CurrentFuelConsumptionText"));
        Assert.Equal("999", Text("AutonomyText"));
    }

    [Fact]
    public void KeyOffWithEngineOffBlanksEveryFieldAndKeyZeroShowsThemForTheTest()
    {
        var host = Host("set Odometer 12.0", "frames 1", "set IgnitionKey -1");
        // Each public field of the display names a scene object holding a Text, so every one must
        // read empty.
        foreach (var field in typeof(TellaDor.HUD.HDES_TP_DriverDisplay).GetFields())
        {
            Assert.Equal("", Text(field.Name));
        }
        host.Execute("set IgnitionKey 0");
        // An odometer of 12 still pads to three digits, and time shows 00:00 with nothing written.
        Assert.Equal("012", Text("OdometerText"));
        Assert.Equal("00:00", Text("TimeTravelText"));
    }
}

public class DashboardLightsTests
{
    [Fact]
    public void LampsFollowTheBusWhileTheEngineRunsAndGoOffWithTheKey()
    {
        var host = Host("frames 1", "set EngineRunning true", "set BeamLights true", "set RearFogLights true", "frames 1");
        Assert.True(On("BeamLights"));
        Assert.True(On("RearFogLights"));
        Assert.True(On("NightBackground"));
        Assert.False(On("DayBackground"));
        host.Execute("set BeamLights false");
        // No frame runs here, so the lamp follows its bus value on the write itself.
        Assert.False(On("BeamLights"));
        host.Execute("set EngineRunning false");
        host.Execute("set IgnitionKey -1");
        // Once the key is off with the engine stopped, lamps stay off whatever the bus holds,
        // later writes included.
        Assert.False(On("RearFogLights"));
        host.Execute("set FullBeamLights true");
        Assert.False(On("FullBeamLights"));
    }

    [Fact]
    public void KeyZeroWithTheEngineOffLightsEveryLampForTwoSeconds()
    {
        // With the engine off, key position 0 starts the lamp test, which lights even the failure
        // lamp.
        var host = Host("frames 1", "set IgnitionKey 0", "frames 1");
        Assert.True(On("FullBeamLights"));
        Assert.True(On("lightsFailure"));
        // 101 frames after the start the test is over and the lamps are off again.
        host.Execute("frames 101");
        Assert.False(On("FullBeamLights"));
        Assert.False(On("LeftBlinker"));

        // The key turned off during the test stops it: lamps stay off, and the arrows blink later on.
        host.Execute("set BeamLights true");
        host.Execute("set IgnitionKey -1");
        host.Execute("set IgnitionKey 0");
        host.Execute("frames 10");
        host.Execute("set IgnitionKey -1");
        host.Execute("frames 101");
        Assert.False(On("BeamLights"));
        host.Execute("set EngineRunning true");
        host.Execute("set LeftBlinkerLights true");
        host.Execute("frames 1");
        Assert.True(On("LeftBlinker"));
    }

    [Fact]
    public void ArrowsFlashEveryThreeTenthsOfASecondWithTheirSignalOrTheHazards()
    {
        var host = Host("frames 1", "set EngineRunning true", "set LeftBlinkerLights true", "frames 1");
        Assert.True(On("LeftBlinker"));
        Assert.False(On("RightBlinker"));
        // 16 frames after the arrow came on it is off, and 15 more turn it back on.
        host.Execute("frames 16");
        Assert.False(On("LeftBlinker"));
        host.Execute("frames 15");
        Assert.True(On("LeftBlinker"));

        host.Execute("set LeftBlinkerLights false");
        host.Execute("set WarningLights true");
        // With the hazards on, both arrows flash in step.
        host.Execute("frames 16");
        Assert.Equal(On("LeftBlinker"), On("RightBlinker"));
        host.Execute("frames 15");
        Assert.Equal(On("LeftBlinker"), On("RightBlinker"));

        host.Execute("set WarningLights false");
        host.Execute("frames 20");
        Assert.False(On("LeftBlinker"));
        Assert.False(On("RightBlinker"));
    }

    [Fact]
    public void OnlyTheLightsFailureBreakdownLightsItsLamp()
    {
        var host = Host("frames 1", "set EngineRunning true", "set Breakdown None true");
        // Another breakdown, even set true, leaves this lamp off.
        Assert.False(On("lightsFailure"));
        host.Execute("set Breakdown LightsFailure true");
        Assert.True(On("lightsFailure"));
        host.Execute("set Breakdown LightsFailure false");
        Assert.False(On("lightsFailure"));
    }

    [Fact]
    public void TheVehicleChoosesTheCentralPanelAndTheRpmBackgroundSwapsDayAndNight()
    {
        var host = Host("set VehicleStaticInfo 1", "frames 1");
        var bus = Get<Image>("RPMBusBackground");
        // VehicleStaticInfo 1 is the bus panel, 0 the truck one, and 2 the van, which shares the
        // truck panel.
        Assert.True(On("CentralPanelBus"));
        Assert.False(On("CentralPanelTruck"));
        Assert.True(bus.enabled);
        Assert.False(Get<Image>("RPMBVanBackground").enabled);
        Assert.Equal("RPM_Bus_Day(Clone)", bus.sprite.name);
        // Position lights swap the RPM background to its night sprite.
        host.Execute("set PositionLights true");
        host.Execute("frames 1");
        Assert.Equal("RPM_Bus_Night(Clone)", bus.sprite.name);

        host.Execute("set VehicleStaticInfo 0");
        host.Execute("frames 1");
        Assert.True(On("CentralPanelTruck"));
        Assert.False(bus.enabled);
        // A van, then a bus again, each brings its own background back.
        host.Execute("set VehicleStaticInfo 2");
        // No frame runs between these writes, so each swap happens on the write itself.
        Assert.True(Get<Image>("RPMBVanBackground").enabled);
        host.Execute("set VehicleStaticInfo 1");
        Assert.True(bus.enabled);
        Assert.False(Get<Image>("RPMBVanBackground").enabled);
    }

    [Fact]
    public void AVanUsesTheVanRpmBackground()
    {
        Host("set VehicleStaticInfo 2", "frames 1");
        Assert.True(Get<Image>("RPMBVanBackground").enabled);
        Assert.False(Get<Image>("RPMBusBackground").enabled);
        Assert.True(On("CentralPanelTruck"));
    }
}

public class DataBusTests
{
    [Fact]
    public void ChangeSubscribersHearOnlyNewValuesAndWriteSubscribersEveryWrite()
    {
        var bus = Host().Resolve<IDataBus>();
        int changes = 0, writes = 0;
        // Kept in a variable so the same delegate can be unsubscribed.
        System.Action<DataBusObject> onChange = _ => changes++;
        bus.SubscribeOnChangeValue(DataBusKey.Odometer, onChange);
        bus.SubscribeOnWriteValue(DataBusKey.Odometer, _ => writes++);
        bus.Write(DataBusKey.Odometer, 1f);
        bus.Write(DataBusKey.Odometer, 1f);
        bus.Write(DataBusKey.Odometer, 2f);
        bus.UnsubscribeOnChangeValue(DataBusKey.Odometer, onChange);
        bus.Write(DataBusKey.Odometer, 3f);
        // Writes of 1, 1, 2 change the value twice, and 3 came after unsubscribing; all four
        // writes reach the write subscriber.
        Assert.Equal(2, changes);
        Assert.Equal(4, writes);
        Assert.True(bus.TryRead(DataBusKey.Odometer, out var last));
        Assert.Equal(3f, last.Value);
        // A key never written cannot be read.
        Assert.False(bus.TryRead(DataBusKey.Autonomy, out _));
    }
}
