using System;
using TellaDor.Services;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace TrainingManager.UI {
    /// <summary>
    /// The editor's message box: a popup with one button, or a dialog whose two buttons close it and
    /// run their action. Texts are locution keys or ready texts.
    /// </summary>
    public class TMRuntimeDialog : MonoBehaviour {
        public Color ErrorColor = Color.red;
        public Sprite ErrorSprite;

        public TextMeshProUGUI Title;
        public TextMeshProUGUI Message;
        public TextMeshProUGUI Message2;
        public Image Icon;
        public GameObject CancelButton;

        [Inject]
        private ILocalizationService _localization = default;

        private Action _accept;
        private Action _cancel;

        public void ShowPopup(string title, string msg, string msg2, Color color, Sprite sprite) {
            Show(title, msg, msg2, null, null);
            Icon.sprite = sprite;
            Icon.color = color;
            Icon.gameObject.SetActive(true);
            CancelButton.SetActive(false);
        }

        public void ShowDialog(string title, string msg, string msg2, Action action, Action action2) {
            Show(title, msg, msg2, action, action2);
            Icon.gameObject.SetActive(false);
            CancelButton.SetActive(true);
        }

        private void Show(string title, string msg, string msg2, Action action, Action action2) {
            Title.text = _localization.Get(title);
            Message.text = _localization.Get(msg);
            Message2.text = _localization.Get(msg2);
            _accept = action;
            _cancel = action2;
            gameObject.SetActive(true);
        }

        /// <summary>
        /// The first button.
        /// </summary>
        public void Accept() {
            Close();
            _accept?.Invoke();
        }

        /// <summary>
        /// The second button.
        /// </summary>
        public void Cancel() {
            Close();
            _cancel?.Invoke();
        }

        public void Close() {
            gameObject.SetActive(false);
        }
    }
}
