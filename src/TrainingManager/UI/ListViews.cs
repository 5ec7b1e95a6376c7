using UIWidgets;

namespace TrainingManager.UI {
    /// <summary>
    /// The goals chosen for the exercise.
    /// </summary>
    public class TableExerciseGoals : ListViewCustom<TMGoal> {
    }

    /// <summary>
    /// The goals the goal dialog offers.
    /// </summary>
    public class ListViewGoals : ListViewCustom<TMGoal> {
    }
}
