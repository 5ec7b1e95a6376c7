using System.Linq;
using TrainingManager;

namespace TellaDor.Services.TrainingManager
{
    /// <summary>
    /// The goals of the loaded exercise.
    /// </summary>
    public class TMGoalsManager
    {
        private readonly TrainingManagerEditorGlobalService _globalService;

        public TMGoalsManager(TrainingManagerEditorGlobalService globalService)
        {
            _globalService = globalService;
        }

        /// <summary>
        /// The goal with that alias gets the count; an alias the exercise lacks adds a goal.
        /// </summary>
        public void AddOrModify(string alias, int count)
        {
            var goals = _globalService.Exercise.TrainingManagerExercise.Goals;
            var goal = goals.FirstOrDefault(g => g.Alias == alias);
            if (goal == null)
            {
                goals.Add(goal = new TMGoal { Alias = alias });
            }
            goal.Repetitions = count;
        }
    }
}
