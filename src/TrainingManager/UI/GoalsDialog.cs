using System.Linq;
using TellaDor.Configuration;
using UIWidgets;
using UnityEngine;
using Zenject;

namespace TrainingManager.UI {
    /// <summary>
    /// The goal dialog: its list offers the goals of the base product's template, as copies, so a goal
    /// picked for an exercise leaves the template as it is.
    /// </summary>
    public class GoalsDialog : MonoBehaviour {
        public ListViewGoals GoalsList;

        [Inject]
        private void Construct(IConfiguration configuration) {
            var goals = configuration.ExerciseTemplatesDB[configuration.TMBaseProduct].TrainingManagerExercise.Goals;
            GoalsList.DataSource = new ObservableList<TMGoal>(goals.Select(g => new TMGoal { Alias = g.Alias }), true);
        }
    }
}
