using System;
using TellaDor.Configuration;
using TrainingManager;

namespace TellaDor.Services
{
    /// <summary>
    /// The Training Manager editor's state: the loaded exercise and the data behind its lists.
    /// </summary>
    public interface ITrainingManagerEditorGlobalService
    {
        DataSources DataSources { get; }
        ExerciseTemplate Exercise { get; }
        event Action OnLoadExerciseTemplateSuccess;
    }
}
