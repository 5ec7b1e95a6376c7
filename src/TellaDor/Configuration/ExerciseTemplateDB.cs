using System.Collections.Generic;
using System.Xml.Serialization;
using TrainingManager;
using UnityEngine;

namespace TellaDor.Configuration
{
    /// <summary>
    /// Reads a Training Manager exercise (.tm, XML). A product's template is an exercise too: its SCENARIO
    /// parameter lists the values the product allows and its goals are the ones the editor offers.
    /// </summary>
    public class ExerciseTemplateDB
    {
        private ExerciseTemplate _template;

        /// <summary>
        /// A path that is not full is taken from the data folder.
        /// </summary>
        public static ExerciseTemplateDB LoadExerciseTemplateFile(string path, bool fullPath)
        {
            var file = fullPath ? path : $"{Application.dataPath}/{path}";
            return new ExerciseTemplateDB { _template = XmlFile.Load<ExerciseTemplate>(file) };
        }

        public ExerciseTemplate GetTemplate()
        {
            return _template;
        }
    }

    [XmlRoot("Exercise")]
    public class ExerciseTemplate
    {
        [XmlElement("Param")]
        public List<Param> Parameters = new List<Param>();

        public TrainingManagerExercise TrainingManagerExercise = new TrainingManagerExercise();
    }

    public class Param
    {
        [XmlAttribute]
        public string key;

        [XmlAttribute]
        public string value;

        [XmlElement("Value")]
        public List<string> values = new List<string>();
    }

    /// <summary>
    /// The exercise's product, its goals and its locutions (texts by alias).
    /// </summary>
    public class TrainingManagerExercise
    {
        [XmlAttribute]
        public string Product;

        [XmlElement("Goal")]
        public List<TMGoal> Goals = new List<TMGoal>();

        [XmlElement("Locution")]
        public List<Locution> Locutions = new List<Locution>();
    }

    public class Locution
    {
        [XmlAttribute]
        public string Alias;

        [XmlAttribute]
        public bool IsGoal;

        [XmlText]
        public string Text;
    }
}
