using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TellaDor.Configuration;
using TrainingManager;
using UnityEngine;

namespace TellaDor.Services.TrainingManager
{
    public enum ResourceType
    {
        Image,
        Video
    }

    /// <summary>
    /// The editor's state: the loaded exercise, its resources folder and the data behind the lists.
    /// </summary>
    public class TrainingManagerEditorGlobalService : ITrainingManagerEditorGlobalService
    {
        /// <summary>
        /// The loaded exercise's file name, which names its folder under SystemExercisePath.
        /// </summary>
        private string _exerciseId;

        public DataSources DataSources { get; }
        public ExerciseTemplate Exercise { get; private set; }
        public ILocalizationService Localization { get; }
        public TMGoalsManager TMGoalsManager { get; }

        public event Action OnLoadExerciseTemplateSuccess;

        public TrainingManagerEditorGlobalService(IConfiguration configuration, ILocalizationService localization)
        {
            Localization = localization;
            TMGoalsManager = new TMGoalsManager(this);
            DataSources = new DataSources();
            DataSources.Initialize(configuration, localization);
        }

        /// <summary>
        /// The folder of the exercises, one sub-folder each.
        /// </summary>
        public static string SystemExercisePath()
        {
            return $"{Application.streamingAssetsPath}/TrainingManager";
        }

        public void LoadExerciseTemplate(string path)
        {
            Exercise = ExerciseTemplateDB.LoadExerciseTemplateFile(path, true).GetTemplate();
            _exerciseId = Path.GetFileNameWithoutExtension(path);
            OnLoadExerciseTemplateSuccess?.Invoke();
        }

        /// <summary>
        /// Copies the file into the loaded exercise's images or videos folder, creating it.
        /// </summary>
        public void CopyResource(string path, ResourceType type, bool overwrite)
        {
            var folder = $"{SystemExercisePath()}/{_exerciseId}/{(type == ResourceType.Image ? "images" : "videos")}";
            Directory.CreateDirectory(folder);
            File.Copy(path, Path.Combine(folder, Path.GetFileName(path)), overwrite);
        }

        public void AddOrModifyExerciseLocution(string alias, string text, bool isGoal)
        {
            var locutions = Exercise.TrainingManagerExercise.Locutions;
            var locution = locutions.FirstOrDefault(l => l.Alias == alias);
            if (locution == null)
            {
                locutions.Add(locution = new Locution { Alias = alias });
            }
            locution.Text = text;
            locution.IsGoal = isGoal;
        }

        /// <summary>
        /// Each goal takes the text of the exercise's locution of its alias.
        /// </summary>
        public void LocalizeGoals(List<TMGoal> goals)
        {
            foreach (var goal in goals)
            {
                goal.Text = Exercise.TrainingManagerExercise.Locutions.FirstOrDefault(l => l.Alias == goal.Alias)?.Text;
            }
        }
    }
}
