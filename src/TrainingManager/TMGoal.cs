using System.Xml.Serialization;

namespace TrainingManager {
    /// <summary>
    /// A goal of an exercise: its alias, how many times it must be met and its text.
    /// </summary>
    public class TMGoal {
        [XmlAttribute]
        public string Alias;

        [XmlAttribute]
        public int Repetitions;

        /// <summary>
        /// The exercise's locution of the alias, set by LocalizeGoals.
        /// </summary>
        [XmlIgnore]
        public string Text;
    }
}
