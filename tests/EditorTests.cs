/*
 * Drives the exercise editor through the host's command interface and checks what its scene and
 * editor service show afterwards. The Editor helpers feed an answer to the file dialog through
 * standard input, reach the concrete editor service, and read label text or goal-table rows; Host,
 * Get and On come from Started. Each test starts a fresh host, usually opens an exercise file from
 * the test data folder with Pick, then issues calls or typed input and asserts on which nodes are
 * active, on dialog texts and on the exercise model.
 */
using System;
using System.IO;
using System.Linq;
using TellaDor.Configuration;
using TellaDor.Services;
using TellaDor.Services.TrainingManager;
using TMPro;
using TrainingManager;
using TrainingManager.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Started;

public static class Editor
{
    /// <summary>
    /// Test files are looked up in a data folder beside the running test assembly, so they have to
    /// be present in the build output.
    /// </summary>
    public static string Data(string file) => Path.Combine(AppContext.BaseDirectory, "data", file);

    /// <summary>A button calls OpenFileList and the user answers the file dialog.</summary>
    public static void Pick(this Host host, int mediaType, string answer)
    {
        // Console input is replaced before the call, so the file dialog reads this one line as the
        // user's answer; an empty answer is sent as a bare newline.
        Console.SetIn(new StringReader(answer + "\n"));
        // The media type goes as the command's argument; these tests use 0 to open exercise files
        // and 1 to pick an image.
        host.Execute("call TMDialogManager OpenFileList " + mediaType);
    }

    /// <summary>
    /// The tests read Exercise and DataSources through the concrete type; the cast throws
    /// InvalidCastException if the container returns another implementation.
    /// </summary>
    public static TrainingManagerEditorGlobalService Service(this Host host) =>
        (TrainingManagerEditorGlobalService) host.Resolve<ITrainingManagerEditorGlobalService>();

    /// <summary>
    /// Reads the text of the TextMeshPro label on the first scene node with that name, inactive
    /// nodes included.
    /// </summary>
    public static string Shown(string name) => Get<TextMeshProUGUI>(name).text;

    /// <summary>
    /// Takes the first list of type T in the scene, inactive ones included, and renders each goal
    /// as alias, repetitions and text joined by spaces; an empty Text leaves a trailing space, as
    /// in "goal_park 2 ".
    /// </summary>
    public static string[] Rows<T>() where T : UIWidgets.ListViewCustom<TMGoal> =>
        UnityEngine.Object.FindObjectsOfType<T>(true)[0].DataSource.Select(g => $"{g.Alias} {g.Repetitions} {g.Text}").ToArray();
}

public class OpenExerciseTests
{
    [Fact]
    public void AnExerciseOfTheBaseProductInAnyCaseLoadsAtOnce()
    {
        var host = Host();
        // SaveWarning is raised beforehand, so the check below shows that loading a base-product
        // exercise clears it.
        Get<TMConfigMenu>("Editor").SaveWarning = true;
        host.Pick(0, Editor.Data("truck_exercise.tm"));
        // A direct load opens the wizard straight on the parameters page, skipping the exercise
        // page.
        Assert.True(On("Wizard"));
        Assert.False(On("ExercisePage"));
        Assert.True(On("ParamsPage"));
        Assert.True(Get<TMConfigMenu>("Editor").FoldersCreated);
        Assert.False(Get<TMConfigMenu>("Editor").SaveWarning);
        Assert.Equal(new[] { "goal_park 2 " }, Editor.Rows<TableExerciseGoals>());
    }

    [Fact]
    public void AScenarioTheFirstProductLacksShowsTheErrorAndAnEmptyAnswerOpensNothing()
    {
        var host = Host();
        // An empty path opens nothing, not even the error dialog.
        host.Pick(0, "");
        Assert.False(On("RuntimeDialog"));
        host.Pick(0, Editor.Data("harbour_exercise.tm"));
        Assert.True(On("RuntimeDialog"));
        Assert.Equal("This exercise uses a scenario this product does not have.", Editor.Shown("Message"));
        Assert.Equal("It cannot be opened.", Editor.Shown("Message2"));
        // Unlike the conversion prompt in the next test, this error dialog shows its icon and
        // hides Cancel.
        Assert.True(On("Icon"));
        Assert.False(On("CancelButton"));
        // Nothing reaches the service, and the wizard stays closed.
        Assert.Null(host.Service().Exercise);
        Assert.False(On("Wizard"));
    }

    [Fact]
    public void AnotherProductAsksFirstAndAcceptingConvertsItToTheBaseProduct()
    {
        var host = Host();
        host.Pick(0, Editor.Data("bus_exercise.tm"));
        Assert.Equal("This exercise was made for another product.", Editor.Shown("Message"));
        Assert.Equal("Convert it to this product?", Editor.Shown("Message2"));
        // Cancelling the conversion prompt leaves no exercise loaded and closes the dialog.
        host.Execute("call TMRuntimeDialog Cancel");
        Assert.Null(host.Service().Exercise);
        Assert.False(On("RuntimeDialog"));

        host.Pick(0, Editor.Data("bus_exercise.tm"));
        // The same file is picked again and accepted this time, which converts its product field
        // to the base product's identifier.
        host.Execute("call TMRuntimeDialog Accept");
        Assert.Equal("TRUCK", host.Service().Exercise.TrainingManagerExercise.Product);
        // Unlike a direct load, the converted exercise leaves SaveWarning raised.
        Assert.True(Get<TMConfigMenu>("Editor").SaveWarning);
        Assert.True(On("ParamsPage"));
        Assert.Equal(new[] { "goal_stop 3 " }, Editor.Rows<TableExerciseGoals>());
    }
}

public class PreviewImageTests
{
    [Fact]
    public void ThePickedImageIsCopiedIntoTheExerciseAndShownAsThePreview()
    {
        var host = Host();
        host.Pick(0, Editor.Data("truck_exercise.tm"));
        // Media type 1 picks an image for the exercise already open.
        host.Pick(1, Editor.Data("preview.png"));
        host.Execute("frames 1");
        // The copy is expected in the system exercise folder, under the exercise's name and an
        // images subfolder.
        var copy = $"{TrainingManagerEditorGlobalService.SystemExercisePath()}/truck_exercise/images/preview.png";
        Assert.True(File.Exists(copy));
        var preview = Get<Image>("PreviewImage");
        Assert.True(On("PreviewImage"));
        // The 4 by 2 texture size ties the shown sprite to the picked data image.
        Assert.Equal(4, preview.sprite.texture.width);
        Assert.Equal(2, preview.sprite.texture.height);
        Assert.False(On("PreviewImagePlaceholder"));
        // The copied file is the only image the data sources report for this exercise.
        Assert.Equal(new[] { copy }, host.Service().DataSources.GetImagesForExercise("truck_exercise").ToArray());
    }
}

public class GoalAndLocutionDialogTests
{
    [Fact]
    public void StoredGoalsAndLocutionsGoIntoTheExerciseAndClosingClearsTheFields()
    {
        var host = Host();
        host.Pick(0, Editor.Data("truck_exercise.tm"));
        host.Execute("call TMDialogManager OpenGoalDialog");
        Assert.True(On("GoalsDialog"));
        // type fills the named input field of the dialog manager, which StoreGoal then reads.
        host.Execute("type TMDialogManager GoalAlias goal_reverse");
        host.Execute("type TMDialogManager GoalText Reverse into the dock");
        host.Execute("type TMDialogManager GoalCount 3");
        host.Execute("call TMDialogManager StoreGoal");
        // The stored goal is appended after the loaded one, and the loaded goal now shows its
        // text, which was empty right after loading.
        Assert.Equal(new[] { "goal_park 2 Park in the bay", "goal_reverse 3 Reverse into the dock" }, Editor.Rows<TableExerciseGoals>());
        host.Execute("call TMDialogManager CloseGoalsDialog");
        Assert.False(On("GoalsDialog"));
        // Closing the dialog empties its input fields.
        Assert.Equal("", Get<TMP_InputField>("GoalAlias").text);

        host.Execute("call TMDialogManager OpenLocutionDialog");
        host.Execute("type TMDialogManager LocutionAlias goal_park");
        host.Execute("type TMDialogManager LocutionText Park by the ramp");
        host.Execute("call TMDialogManager StoreLocution");
        host.Execute("call TMDialogManager CloseLocutionsDialog");
        Assert.False(On("LocutionsDialog"));
        Assert.Equal("", Get<TMP_InputField>("LocutionText").text);
        // A locution may reuse a goal's alias; it is kept among the locutions with IsGoal false.
        var locution = host.Service().Exercise.TrainingManagerExercise.Locutions.Single(l => l.Alias == "goal_park");
        Assert.Equal("Park by the ramp", locution.Text);
        Assert.False(locution.IsGoal);
    }
}

public class GoalsTableTests
{
    [Fact]
    public void AcceptingADialogGoalAddsItOnceWithOneRepetitionAndSaveWritesTheTable()
    {
        var host = Host();
        host.Pick(0, Editor.Data("truck_exercise.tm"));
        // Accept with no goal chosen in the dialog only closes it.
        host.Execute("call TMGoalsComponentController ShowGoalsPopup");
        host.Execute("call TMGoalsComponentController AcceptGoal");
        Assert.False(On("GoalsDialog"));
        Assert.Equal(new[] { "goal_park 2 " }, Editor.Rows<TableExerciseGoals>());
        host.Execute("call TMGoalsComponentController ShowGoalsPopup");
        // Dialog row 1 is added as goal_reverse with one repetition.
        host.Execute("call ListViewGoals Select 1");
        host.Execute("call TMGoalsComponentController AcceptGoal");
        Assert.False(On("GoalsDialog"));
        Assert.Equal(new[] { "goal_park 2 ", "goal_reverse 1 " }, Editor.Rows<TableExerciseGoals>());
        // The added goal is the selected one.
        host.Execute("call TMGoalsComponentController SetRepetitions 4");
        host.Execute("call TMGoalsComponentController SetRepetitions four");
        host.Execute("call ListViewGoals Select 0");
        // Accepting dialog row 0 changes no row, keeping each goal in the table once.
        host.Execute("call TMGoalsComponentController AcceptGoal");
        Assert.Equal(new[] { "goal_park 2 ", "goal_reverse 4 " }, Editor.Rows<TableExerciseGoals>());
        // Until Save, the exercise model still holds only the loaded goal; the added row lives
        // only in the table.
        Assert.Single(host.Service().Exercise.TrainingManagerExercise.Goals);

        // Save writes the table's rows, with their repetitions, back into the exercise's goal
        // list.
        host.Execute("call TMGoalsComponentController Save");
        Assert.Equal(new[] { "goal_park 2", "goal_reverse 4" },
            host.Service().Exercise.TrainingManagerExercise.Goals.Select(g => $"{g.Alias} {g.Repetitions}"));
    }

    [Fact]
    public void SelectedOrGivenGoalsAreRemovedCancelClosesAndLoadingRebuildsTheTable()
    {
        var host = Host();
        host.Pick(0, Editor.Data("truck_exercise.tm"));
        // Deleting with no row selected changes nothing, and Cancel closes the dialog without
        // adding a goal.
        host.Execute("call TMGoalsComponentController HandleDeleteGoal");
        host.Execute("call TMGoalsComponentController ShowGoalsPopup");
        host.Execute("call TMGoalsComponentController CancelGoal");
        Assert.False(On("GoalsDialog"));
        host.Execute("call ListViewGoals Select 2");
        host.Execute("call TMGoalsComponentController AcceptGoal");
        Assert.Equal(2, Editor.Rows<TableExerciseGoals>().Length);

        host.Execute("call TableExerciseGoals Select 0");
        // One goal goes by its table selection and the other by alias, emptying the table, so the
        // goal added from dialog row 2 carries the alias goal_overtake.
        host.Execute("call TMGoalsComponentController HandleDeleteGoal");
        host.Execute("call TMGoalsComponentController HandleRemoveSelectedGoal goal_overtake");
        Assert.Empty(Editor.Rows<TableExerciseGoals>());

        // Reopening the file rebuilds the table from the file, so the removals are gone.
        host.Pick(0, Editor.Data("truck_exercise.tm"));
        Assert.Equal(new[] { "goal_park 2 " }, Editor.Rows<TableExerciseGoals>());
    }
}

public class DataSourcesTests
{
    [Fact]
    public void InfractionsAndPraxisErrorsAreLocalizedAndSortedByNumericId()
    {
        var host = Host();
        // The editor's data sources were made before localization was ready, and were built once it was.
        var expected = new[] { "2 Speeding", "9 Stalled the engine", "10 Ran a red light", "21 Turned without signalling", "100 Hit the kerb" };
        Assert.Equal(expected, host.Service().DataSources.Infractions.Select(v => $"{v.ID} {v.Text}"));

        var atOnce = new DataSources();
        // Initializing directly with the host's configuration and localization gives the same
        // infractions but leaves Goals empty.
        atOnce.Initialize(host.Resolve<IConfiguration>(), host.Resolve<ILocalizationService>());
        Assert.Equal(expected, atOnce.Infractions.Select(v => $"{v.ID} {v.Text}"));
        Assert.Empty(atOnce.Goals);
        // The configuration stores the untranslated key; the data sources expose its localized
        // text.
        Assert.Equal("infraction_speeding", host.Resolve<IConfiguration>().ResultsParametersDB.GetParamByID("RESULTS_INFRACTIONS").Values[1].Text);

        var debug = new DataSources();
        // Debug initialization takes no services, and its entries keep the raw keys as text.
        debug.InitializeDebug();
        Assert.Equal(new[] { "2 infraction_speeding", "9 praxis_stall" }, debug.Infractions.Take(2).Select(v => $"{v.ID} {v.Text}"));
    }

    [Fact]
    public void AnExerciseWithoutAFolderHasNoVideosOrImages()
    {
        var sources = Host().Service().DataSources;
        // An unknown exercise name yields empty lists rather than an error.
        Assert.Empty(sources.GetVideosForExercise("no_such_exercise"));
        Assert.Empty(sources.GetImagesForExercise("no_such_exercise"));
    }
}
