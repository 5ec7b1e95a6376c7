/*
 * Loads the configuration once, in the constructor, from two XML files under Application.dataPath.
 * Configuration.xml gives the base product and the product names, and each product's Template path
 * is loaded as an exercise template relative to the data folder. ResultsParameters.xml is
 * deserialized into ResultDB.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;

namespace TellaDor.Configuration
{
    /// <summary>
    /// Reads configuration/data/Configuration.xml (base product, products and their templates) and the
    /// results parameters.
    /// </summary>
    public class Configuration : IConfiguration
    {
        public ResultDB ResultsParametersDB { get; }
        public string TMBaseProduct { get; }
        public List<string> ProductExercises { get; }
        public Dictionary<string, ExerciseTemplate> ExerciseTemplatesDB { get; }

        public Configuration()
        {
            var root = XDocument.Load($"{Application.dataPath}/configuration/data/Configuration.xml").Root;
            TMBaseProduct = (string) root.Attribute("BaseProduct");
            ProductExercises = root.Elements("Product").Select(p => (string) p.Attribute("Name")).ToList();
            // ToDictionary throws on a duplicate product name, and on a Product without a Name,
            // whose key casts to null.
            ExerciseTemplatesDB = root.Elements("Product").ToDictionary(p => (string) p.Attribute("Name"),
                p => ExerciseTemplateDB.LoadExerciseTemplateFile((string) p.Attribute("Template"), false).GetTemplate());
            ResultsParametersDB = ResultDB.LoadConfigFile($"{Application.dataPath}/configuration/data/ResultsParameters.xml");
        }
    }
}
