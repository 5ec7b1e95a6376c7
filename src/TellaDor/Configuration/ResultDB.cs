using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using TellaDor.Services;

namespace TellaDor.Configuration
{
    /// <summary>
    /// The results parameters (infractions, praxis errors): lists of values by parameter ID.
    /// </summary>
    public class ResultDB
    {
        [XmlElement("ResultsParam")]
        public List<ResultsParam> Params = new List<ResultsParam>();

        public static ResultDB LoadConfigFile(string path)
        {
            return XmlFile.Load<ResultDB>(path);
        }

        public ResultsParam GetParamByID(string id)
        {
            return Params.FirstOrDefault(p => p.ID == id);
        }
    }

    public class ResultsParam
    {
        [XmlAttribute]
        public string ID;

        [XmlElement("Value")]
        public ResultsParamValue[] Values;
    }

    public class ResultsParamValue
    {
        [XmlAttribute]
        public string ID;

        /// <summary>
        /// A locution key until the value is localized.
        /// </summary>
        [XmlAttribute]
        public string Text;

        public ResultsParamValue CloneLocalized(ILocalizationService localization)
        {
            return new ResultsParamValue { ID = ID, Text = localization.Get(Text) };
        }
    }
}
