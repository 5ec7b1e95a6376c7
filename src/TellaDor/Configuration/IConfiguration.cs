using System.Collections.Generic;

namespace TellaDor.Configuration
{
    public interface IConfiguration
    {
        ResultDB ResultsParametersDB { get; }
        /// <summary>
        /// The product this installation edits exercises for.
        /// </summary>
        string TMBaseProduct { get; }
        List<string> ProductExercises { get; }
        /// <summary>
        /// Each product's exercise template.
        /// </summary>
        Dictionary<string, ExerciseTemplate> ExerciseTemplatesDB { get; }
    }
}
