/*
 * Keeps the exercise goals table bound to DataSources.SelectedGoals. On injection it registers
 * with TMDialogManager, builds SelectedGoals from the loaded exercise's goals, binds the table,
 * and rebuilds the list whenever a template loads. Dialog selection handlers track a source goal
 * picked in the dialog list and a goal selected in the table. AcceptGoal adds the source goal to
 * the list, while edits reach the exercise only when Save writes the list back.
 */
using TellaDor.Services;
using TrainingManager.UI;
using UIWidgets;
using UnityEngine;
using Zenject;
using System.Linq;

namespace TrainingManager {

public class TMGoalsComponentController : MonoBehaviour {

    private DataSources _dataSources;

    public GoalsDialog GoalsDialog;
    public TableExerciseGoals TableTmExerciseGoals;

    /// <summary>
    /// Goal currently selected in the table; SetRepetitions and HandleDeleteGoal act on it.
    /// </summary>
    private TMGoal _currentSelectedGoal;
    /// <summary>
    /// Goal currently picked in the dialog's source list, which AcceptGoal adds to the table.
    /// </summary>
    private TMGoal _currentSourceGoal;

    private bool _dirty;

    private ITrainingManagerEditorGlobalService _tmGlobalService;
    private TMDialogManager _dialogManager;

    [Inject]
    void Construct(ITrainingManagerEditorGlobalService tmGlobalService, TMDialogManager dialogManager) {
        _tmGlobalService = tmGlobalService;
        _dialogManager = dialogManager;
        _dialogManager.SetGoalsController(this);
        _dataSources = tmGlobalService.DataSources;

        InitGoals(tmGlobalService);

        TableTmExerciseGoals.DataSource = _dataSources.SelectedGoals;

        // Removed again in OnDestroy.
        _tmGlobalService.OnLoadExerciseTemplateSuccess += HandleOnLoadExerciseTemplateSuccess;
    }

    private void OnDestroy() {
        _tmGlobalService.OnLoadExerciseTemplateSuccess -= HandleOnLoadExerciseTemplateSuccess;
    }

    private void InitGoals(ITrainingManagerEditorGlobalService tmGlobalService) {
        if (tmGlobalService.Exercise != null && tmGlobalService.Exercise.TrainingManagerExercise.Goals != null) {
            _dataSources.SelectedGoals = new ObservableList<TMGoal>(tmGlobalService.Exercise.TrainingManagerExercise.Goals, true);
        } else {
            _dataSources.SelectedGoals = new ObservableList<TMGoal>(true);
        }
    }

    public void Refresh() {
        _dataSources.SelectedGoals.Clear();
        // After this reset, InitGoals builds a fresh list from the exercise, so the table must be
        // rebound to the new list.
        _dataSources.SelectedGoals = null;
        InitGoals(_tmGlobalService);

        // LocUI
        var globalService = _tmGlobalService as TellaDor.Services.TrainingManager.TrainingManagerEditorGlobalService;
        // The cast yields null for any other service implementation, which makes this call throw.
        globalService.LocalizeGoals(_dataSources.SelectedGoals.ToList());

        TableTmExerciseGoals.DataSource = _dataSources.SelectedGoals;
    }

    private void HandleOnLoadExerciseTemplateSuccess() {
        if (_dataSources.SelectedGoals != null) {
            _dataSources.SelectedGoals.Clear();
        }

        var selTMExercise = _tmGlobalService.Exercise.TrainingManagerExercise;
        // An exercise with null Goals gives an empty list rather than a null one.
        _dataSources.SelectedGoals = new ObservableList<TMGoal>(selTMExercise.Goals ?? Enumerable.Empty<TMGoal>(), true);

        TableTmExerciseGoals.DataSource = _dataSources.SelectedGoals;
    }

    /// <summary>
    /// Writes the table's goals into the loaded exercise.
    /// </summary>
    public void Save() {
        _tmGlobalService.Exercise.TrainingManagerExercise.Goals = _dataSources.SelectedGoals.ToList();
    }

    /// <summary>
    ///  Opens the goals panel at the right
    /// </summary>
    public void ShowGoalsPopup() {
        _dialogManager.OpenGoalDialog();
    }

    /// <summary>
    /// Accept from the goals panel at the right
    /// </summary>
    public void AcceptGoal() {
        // With no goal selected in the dialog it just closes. A goal whose alias is already in the
        // table is not added again.
        if (ObjectUtil.IsNull(_currentSourceGoal)) {
            _dialogManager.CloseGoalsDialog();
            return;
        }
        // Duplicates are found by case-sensitive alias equality, and null aliases never match. For
        // example, if the table already holds "A", picking "A" adds nothing and clears the table
        // selection.
        if (TableTmExerciseGoals.DataSource.Any((f) => f.Alias != null && f.Alias == _currentSourceGoal.Alias)) {
            Debug.Log("Ya existe!!!");
            _currentSelectedGoal = null;
        } else {
            _currentSelectedGoal = _currentSourceGoal;
            // Repetitions is set to 1 before the goal is added. The new last row is then selected:
            // after adding to a list of three, index 3.
            _currentSelectedGoal.Repetitions = 1;
            _dataSources.SelectedGoals.Add(_currentSelectedGoal);
            TableTmExerciseGoals.Select(_dataSources.SelectedGoals.Count - 1);
        }

        _dialogManager.CloseGoalsDialog();
    }

    /// <summary>
    /// Cancel from the goals panel at the right
    /// </summary>
    public void CancelGoal() {
        _dialogManager.CloseGoalsDialog();
    }

    public void HandleOnSelectGoal(int index, ListViewItem item) {
        var goal = TableTmExerciseGoals.DataSource[index];
        _currentSelectedGoal = goal;
    }

    public void HandleOnDeSelectGoal(int index, ListViewItem item) {
        _currentSelectedGoal = null;
    }

    // Selection Source Goals List (TrainingManager/resources/runtimedata/goalsmodel)
    public void HandleOnSelectGoalFromDialog(int index, ListViewItem item) {
        // The goal is read from the dialog list that owns the item, not from the table. The cast
        // throws if the owner is not a ListViewGoals.
        var itemComponent = (ListViewGoals)item.Owner;
        var goal = itemComponent.DataSource[index];
        _currentSourceGoal = goal;
    }

    public void HandleOnDeSelectGoalFromDialog(int index, ListViewItem item) {
        _currentSourceGoal = null;
    }

    // Desde el goal widget! Solo elimina el goal recibido de parámetro así es reusable
    public void HandleRemoveSelectedGoal(TMGoal goal) {
        if (ObjectUtil.IsNull(goal)) {
            return;
        }
        // Removes the given goal whether or not it is the one selected in the table.
        _dataSources.SelectedGoals.Remove(goal);
    }

    // Borramos el goal de la lista de added goals
    public void HandleDeleteGoal() {
        if (ObjectUtil.IsNull(_currentSelectedGoal)) {
            return;
        }

        DeleteGoal(_currentSelectedGoal);
    }

    public void DeleteGoal(TMGoal value) {
        _dataSources.SelectedGoals.Remove(value);
    }

    public void SetRepetitions(string repetitions) {
        if (_currentSelectedGoal == null) {
            return;
        }

        // Text that does not parse as an integer is ignored and leaves the count as it was. "3"
        // sets 3 and refreshes the table rows.
        if (int.TryParse(repetitions, out var rep)) {
            _currentSelectedGoal.Repetitions = rep;
            TableTmExerciseGoals.UpdateItems();
        }
    }
}
}
