/*
 * Until Initialize runs, IsServiceReady is false and Get returns every key unchanged; Initialize
 * fills the dictionary and only then raises OnServiceReady.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;
using Zenject;

namespace TellaDor.Services
{
    /// <summary>
    /// Texts by key from configuration/data/Locutions.xml, loaded when the scene initializes.
    /// </summary>
    public class LocalizationService : ILocalizationService, IInitializable
    {
        private Dictionary<string, string> _texts;

        public bool IsServiceReady => _texts != null;

        public event Action<IService> OnServiceReady;

        public void Initialize()
        {
            // Each Locution element under the root maps its key attribute to its text; a repeated
            // or missing key makes ToDictionary throw.
            _texts = XDocument.Load($"{Application.dataPath}/configuration/data/Locutions.xml").Root
                .Elements("Locution")
                .ToDictionary(e => (string) e.Attribute("key"), e => e.Value);
            OnServiceReady?.Invoke(this);
        }

        public string Get(string key)
        {
            return IsServiceReady && _texts.TryGetValue(key, out var text) ? text : key;
        }
    }
}
