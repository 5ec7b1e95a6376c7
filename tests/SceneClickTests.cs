/*
 * Tests the route panels and scene clicks, largely by capturing console output. Output.Printed
 * swaps Console.Out for a buffer while commands run and returns what was written, which is how
 * logs from setters, route edits and clicks are checked. The route panel tests start the host with
 * a click, whose position decides where the panel opens, and pass a Recorded fake as the route
 * editor to log which of its methods the panel's buttons call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using RouteCreator;
using TellaDor.Services.TrainingManager;
using TrainingManager;
using UnityEngine;
using Xunit;
using static Started;

public static class Output
{
    /// <summary>What the program prints while the commands run.</summary>
    public static string Printed(this Host host, params string[] commands)
    {
        var printed = new StringWriter();
        var console = Console.Out;
        Console.SetOut(printed);
        foreach (var command in commands)
        {
            host.Execute(command);
        }
        Console.SetOut(console);
        return printed.ToString();
    }
}

public class EditRoutePanelTests
{
    private class Recorded : IRouteEditor
    {
        public readonly List<string> Calls = new List<string>();
        public void Edit() => Calls.Add("edit");
        public void Delete() => Calls.Add("delete");
    }

    [Fact]
    public void OpenTakesOverFromTheItemPanelAndTheButtonsCallTheRouteEditor()
    {
        // This click sets the mouse position the panel opens at.
        var host = Host("click 100 500");
        var panel = Get<EditFreeRoutePanelController>("RoutePanel");
        var editor = new Recorded();
        // Opening hides the item panel and list and makes this panel the scene service's item
        // options panel.
        panel.Open(editor);
        Assert.False(On("ScenarioItemPanel"));
        Assert.False(On("ItemList"));
        Assert.True(On("RoutePanel"));
        Assert.Same(panel, host.Resolve<ITMSceneService>().ItemOptionsPanel);

        // EditRoute prints "route modified" and also calls Edit on the route editor, as the final
        // log shows.
        Assert.Contains("route modified", host.Printed("call EditFreeRoutePanelController EditRoute"));
        host.Execute("call EditFreeRoutePanelController ShowConfirmPopup");
        Assert.Equal("Delete this route?", Editor.Shown("Message"));
        // Cancel closes the confirmation without deleting; only the second, accepted confirmation
        // calls Delete, so the log holds a single delete.
        host.Execute("call TMRuntimeDialog Cancel");
        Assert.False(On("RuntimeDialog"));
        host.Execute("call EditFreeRoutePanelController ShowConfirmPopup");
        host.Execute("call TMRuntimeDialog Accept");
        Assert.Equal(new[] { "edit", "delete" }, editor.Calls);
    }

    [Theory]
    [InlineData(100f, 500f, 100f, 500f, 300f)]     // room for both panels and a button on the right
    [InlineData(1300f, 500f, 1300f, 500f, -250f)]  // the properties and a button would overflow: left
    [InlineData(1800f, 100f, 1500f, 300f, -250f)]  // the main panel flips left and up
    public void PanelsStayOnScreen(float mouseX, float mouseY, float panelX, float panelY, float propertiesX)
    {
        Host($"click {mouseX} {mouseY}");
        Get<EditFreeRoutePanelController>("RoutePanel").Open(new Recorded());
        // The panel follows the click unless it would leave the screen: a click at 1800, 100
        // places it at 1500, 300, and the properties panel then sits 250 to its left instead of
        // 300 to its right.
        Assert.Equal(new Vector2(panelX, panelY), (Vector2) Node("RoutePanel").transform.position);
        Assert.Equal(new Vector2(propertiesX, 0f), (Vector2) Node("PropertiesPanel").transform.localPosition);
    }
}

public class FreeRoutePanelTests
{
    [Fact]
    public void SettersLogTheirValuesAndTogglesSwitchTheirBackground()
    {
        // The fields are filled before the setters read them; backwardsToggle is left as is and
        // reads false.
        var host = Host("type FreeRoutePanelController loopToggle true", "type FreeRoutePanelController maxVelocityInputField 80.5",
            "type FreeRoutePanelController entityInputField bus_12");
        var printed = host.Printed("call FreeRoutePanelController SetLoop", "call FreeRoutePanelController SetBackwards",
            "call FreeRoutePanelController SetMaxVelocity", "call FreeRoutePanelController SetEntity");
        // Each setter prints one line of name and value, with booleans as True or False.
        Assert.Equal("loop: True\nbackwards: False\nmaxVelocity: 80.5\nentity: bus_12\n", printed);
        // A toggle's first child is the background, active only while the toggle is on.
        Assert.True(Node("loopToggle").transform.GetChild(0).gameObject.activeSelf);
        Assert.False(Node("backwardsToggle").transform.GetChild(0).gameObject.activeSelf);

        var panel = Get<FreeRoutePanelController>("PropertiesPanel");
        // Typing with no value empties the field, and SetInitialVelocity then throws
        // FormatException on parsing it instead of logging.
        host.Execute("type FreeRoutePanelController initialVelocityInputField");
        Assert.Throws<FormatException>(() => panel.SetInitialVelocity());
    }
}

public class SceneClickTests
{
    [Fact]
    public void ALeftClickOnTheSceneReportsTheHitPoint()
    {
        var host = Host("frames 1");
        // Body's collider is disabled, so clicks can only hit Perception or Ground.
        Assert.False(Get<BoxCollider>("Body").enabled);
        Assert.True(Get<BoxCollider>("Perception").enabled);
        Assert.True(Get<BoxCollider>("Ground").enabled);
        // A hit is reported after the next frame as the world point, a null object and the
        // left-button event; moving the click from y 200 to y 353 moves the hit from z 3.75 at
        // ground level to z 7.00 at height 1.60.
        Assert.Equal("OnClick (0.00, 0.00, 3.75) null LEFT_BUTTON_CLICK\n", host.Printed("click 960 200", "frames 1"));
        Assert.Equal("OnClick (0.00, 1.60, 7.00) null LEFT_BUTTON_CLICK\n", host.Printed("click 960 353", "frames 1"));
    }

    [Fact]
    public void ClicksOutsideTheWindowOverTheUiOrOnNothingReportNothing()
    {
        var host = Host("frames 1");
        Assert.Equal("", host.Printed("click 960 540", "frames 1"));
        // x 2000 and y -1 both lie outside the window, so neither click is reported.
        Assert.Equal("", host.Printed("click 2000 200", "frames 1", "click 960 -1", "frames 1"));
        host.Execute("click 900 250");
        // With the route panel open, a click at the same point that was reported in the test above
        // prints nothing.
        Get<EditFreeRoutePanelController>("RoutePanel").Open(null);
        Assert.Equal("", host.Printed("click 960 200", "frames 1"));
    }
}
