/*
 * Drives the exercise editor's dialogs. It opens a .tm exercise or an image file through the
 * native file browser, checks a chosen exercise's scenario and product against the configuration
 * before loading it, shows and clears the goal and locution dialogs, and stores their text through
 * the global service. Zenject supplies dependencies through Construct, and
 * TMGoalsComponentController registers itself through SetGoalsController, which StoreGoal needs
 * afterwards. Loading flows from OpenFileList through CheckExerciseCompatibility to LoadExercise,
 * which advances the wizard.
 */
using UnityEngine;
using TellaDor.Services;
using TellaDor.Configuration;
using Zenject;
using TellaDor.Services.TrainingManager;
using TrainingManager.UI;
using System.Collections;
using System.Collections.Generic;
using TellaDor;
using SFB;
using TMPro;
using System.Linq;

namespace TrainingManager {
    public class TMDialogManager : MonoBehaviour {

        #region Editor

        /// <summary>
        /// Raised only after the user accepts a product mismatch. The handler added in Construct
        /// then overwrites the loaded exercise's product with the configured base product.
        /// </summary>
        public event System.Action ExerciseConverted;

        public WizardPagesController _wizardPagesController;
        public GlobalExerciseParamsController _globalExerciseParams;

        [Header("Goal Dialog")]

        public GameObject GoalsDialogInstance;
        public TMP_InputField GoalText;
        public TMP_InputField GoalAlias;
        public TMP_InputField GoalCount;

        [Header("Locution Dialog")]
        public GameObject LocutionsDialogInstance;
        public TMP_InputField LocutionText;
        public TMP_InputField LocutionAlias;


        #endregion

        #region Runtime

        private bool _isVideotutorial;
        private bool _isAvatar;     // Don't stop the flow (wait response) until the avatar talks
        private TMGoalsComponentController _goalsController;
        private IConfiguration _configuration;
        private TrainingManagerEditorGlobalService _tmGlobalService;
        private TMRuntimeDialog _runtimeDialog;
        private TMConfigMenu _configMenu;

        #endregion


        public void SetGoalsController(TMGoalsComponentController gc) {
            _goalsController = gc;
        }

        void Awake() {
        }

        [Inject]
        private void Construct(ITrainingManagerEditorGlobalService tmGlobalService, IConfiguration configuration, TMRuntimeDialog runtimeDialog, TMConfigMenu configMenu) {
            // The `as` cast yields null for any other implementation of the interface, and every
            // later call through _tmGlobalService would then throw.
            _tmGlobalService = tmGlobalService as TrainingManagerEditorGlobalService;
            _configuration = configuration;
            _runtimeDialog = runtimeDialog;
            _configMenu = configMenu;
            ExerciseConverted += () => _tmGlobalService.Exercise.TrainingManagerExercise.Product = _configuration.TMBaseProduct;
        }


        private void SelectVideoFile() { }

        // SFB
        private string SelectFile(string title, string directory, ExtensionFilter[] extensions) {
            // Single selection only. The first chosen path is returned, or string.Empty when the
            // browser returns null or no paths.
            var paths = StandaloneFileBrowser.OpenFilePanel(title, directory, extensions, false);

            if (paths != null && paths.Length > 0) {
                return paths[0];
            }

            return string.Empty;
        }

        /// <summary>
        /// 0 opens an exercise and 1 picks an image. Any other value does nothing.
        /// </summary>
        public void OpenFileList(int mediaType) {
            ExtensionFilter[] extensions;
            string result;

            switch (mediaType) {
                case 0:     // TM files
                    extensions = new[] { new ExtensionFilter("TrainingManager Files", "tm") };
                    result = SelectFile("Open Exercise", TrainingManagerEditorGlobalService.SystemExercisePath(), extensions);
                    if (result != string.Empty) {
                        CheckExerciseCompatibility(result);
                    }
                    break;
                case 1:     // Image files
                    extensions = new[] { new ExtensionFilter("Image Files", "png", "jpg", "bmp") };
                    var selectedImageFileAbsPath = SelectFile("Select Image", "", extensions);
                    if (!selectedImageFileAbsPath.Equals(string.Empty)) {
                        // The image is copied as a resource, but the preview is loaded from the
                        // originally selected absolute path.
                        _tmGlobalService.CopyResource(selectedImageFileAbsPath, ResourceType.Image, true);
                        StartCoroutine(LoadSprite(selectedImageFileAbsPath));
                    }
                    break;
            }
        }

        private void CheckExerciseCompatibility(string path) {
            var exerciseProperties = ExerciseTemplateDB.LoadExerciseTemplateFile(path, true);
            var exerciseTemplate = exerciseProperties.GetTemplate();

            var popupColor = _runtimeDialog.ErrorColor;
            var popupSprite = _runtimeDialog.ErrorSprite;
            var popupTitle = _tmGlobalService.Localization.Get("hud_not_available_title");

            // The scenario check comes first. On failure it shows an error popup and returns
            // without loading.
            if (!CheckScenario(exerciseTemplate)) {
                string errorMessage0 = _tmGlobalService.Localization.Get("locution_1939");
                string errorMessage1 = _tmGlobalService.Localization.Get("locution_1940");
                _runtimeDialog.ShowPopup(popupTitle, errorMessage0, errorMessage1, popupColor, popupSprite);
                return;
            }
            var baseProduct = _configuration.TMBaseProduct;
            var exerciseProduct = exerciseTemplate.TrainingManagerExercise.Product;
            // Products match ignoring case, so "Base" and "BASE" load directly with SaveWarning
            // cleared.
            if (baseProduct.Equals(exerciseProduct, System.StringComparison.OrdinalIgnoreCase)) {
              _configMenu.SaveWarning = false;
               LoadExercise(path);
            } else {
               string message1 = _tmGlobalService.Localization.Get("locution_1936");
               string message2 = _tmGlobalService.Localization.Get("locution_1938");
               // Accepting a product mismatch loads the exercise, sets SaveWarning and raises
               // ExerciseConverted, whose subscriber from Construct gives the exercise the base
               // product. The second action does nothing, which cancels the load.
               _runtimeDialog.ShowDialog(title: popupTitle, msg: message1, msg2: message2,
                   action: () => {
                      _configMenu.SaveWarning = true;
                      LoadExercise(path);
                      ExerciseConverted();
                   }, action2: () => { });
            }
        }

        /// <summary>
        /// Loads the template first, then activates the wizard and moves it forward one page, and
        /// finally marks FoldersCreated.
        /// </summary>
        private void LoadExercise(string path) {
            _tmGlobalService.LoadExerciseTemplate(path);
            _wizardPagesController.Activate();
            _wizardPagesController.Advance();
            _configMenu.FoldersCreated = true;
        }

        /// <summary>
        /// Returns whether the exercise's SCENARIO value appears in the SCENARIO values of the
        /// first ProductExercises entry's template. For example, values {"S1","S2"} accept "S2". It
        /// returns false when there are no product exercises or that key is missing from
        /// ExerciseTemplatesDB. First throws if either template lacks a SCENARIO parameter.
        /// </summary>
        private bool CheckScenario(ExerciseTemplate exerciseTemplate) {
            var scenarioKey = "SCENARIO";
            Param exerciseScenarioParam = exerciseTemplate.Parameters.First((p) => p.key == scenarioKey);
            string exerciseScenario = exerciseScenarioParam.value;

            // Get the first product name
            if (_configuration.ProductExercises.Count() > 0) {
                var productKey = _configuration.ProductExercises[0];

                if (_configuration.ExerciseTemplatesDB.ContainsKey(productKey)) {
                    Param productScenarioParam = _configuration.ExerciseTemplatesDB[productKey].Parameters.First((p) => p.key == scenarioKey);

                    var values = productScenarioParam.values;
                    return values.Contains(exerciseScenario);
                }
            }

            return false;
        }

        public void OpenGoalDialog()
        {
            GoalsDialogInstance.SetActive(true);
            return;
        }

        public void OpenLocutionDialog()
        {
            LocutionsDialogInstance.SetActive(true);
        }

        /// <summary>
        /// Closing also empties the three fields, so the next open starts blank.
        /// </summary>
        public void CloseGoalsDialog() {
            GoalsDialogInstance.SetActive(false);
            GoalAlias.text = "";
            GoalText.text = "";
            GoalCount.text = "";
        }

        public void CloseLocutionsDialog() {
            LocutionsDialogInstance.SetActive(false);
            LocutionText.text = "";
            LocutionAlias.text = "";
        }

        public IEnumerator LoadSprite(string absoluteImagePath) {
            string fullPath = "file://" + absoluteImagePath;

            var www = new WWW(fullPath);
            yield return www;

            _globalExerciseParams.PreviewImage.sprite = Sprite.Create(www.texture,
                new Rect(0, 0, www.texture.width, www.texture.height),
                new Vector2(0.5f, 0.5f));
            _globalExerciseParams.PreviewImage.gameObject.SetActive(true);
            _globalExerciseParams.PreviewImagePlaceholder.SetActive(false);
            www.Dispose();
       }


        /// <summary>
        /// Keeps the values in their original order and drops the keys.
        /// </summary>
        private List<string> ConvertItems(List<KeyValuePair<string, string>> items) {
            List<string> returnValue = new List<string>();

            foreach (var e in items) {
                returnValue.Add(e.Value);
            }

            return returnValue;
        }

        #region UI Callbacks

        public void IsAvatar(bool isAvatar) {
            _isAvatar = isAvatar;
        }

        public void IsVideotutorial(bool isVideotutorial) {
            _isVideotutorial = isVideotutorial;
        }

        #endregion

        public void StoreLocution() {
            // Locutions are stored with the last argument false, while StoreGoal stores its text
            // under the goal alias with true.
            _tmGlobalService.AddOrModifyExerciseLocution(LocutionAlias.text, LocutionText.text, false);
        }

        public void StoreGoal() {
            _tmGlobalService.AddOrModifyExerciseLocution(GoalAlias.text, GoalText.text, true);
            // The locution is stored before this conversion. If GoalCount holds non-numeric text,
            // Convert.ToInt32 throws, and the goals manager update and the refresh are skipped.
            _tmGlobalService.TMGoalsManager.AddOrModify(GoalAlias.text, System.Convert.ToInt32(GoalCount.text));
            // Needs SetGoalsController to have been called. Refresh rebuilds the table from the
            // exercise's goals.
            _goalsController.Refresh();
        }

    }
}
