using UnityEngine;

namespace TrainingManager.UI {
    /// <summary>
    /// The exercise wizard: one page shows at a time.
    /// </summary>
    public class WizardPagesController : MonoBehaviour {
        public GameObject[] Pages;

        private int _page;

        /// <summary>
        /// Shows the wizard at its first page.
        /// </summary>
        public void Activate() {
            gameObject.SetActive(true);
            ShowPage(0);
        }

        /// <summary>
        /// Moves to the next page; the last one stays.
        /// </summary>
        public void Advance() {
            if (_page < Pages.Length - 1) {
                ShowPage(_page + 1);
            }
        }

        private void ShowPage(int page) {
            _page = page;
            for (int i = 0; i < Pages.Length; i++) {
                Pages[i].SetActive(i == page);
            }
        }
    }
}
