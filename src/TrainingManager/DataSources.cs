/*
 * Builds the lists the training manager UI binds to. Infractions merges the values of two results
 * parameters and sorts them by numeric ID. Goals starts empty, and the video and image lists hold
 * the matching files in an exercise's streaming-assets folder. Initialize fills Infractions and
 * Goals at once if localization is ready, or later from the service's ready event, while
 * InitializeDebug reads the results file straight from the data path without localizing.
 * SelectedGoals is not assigned here.
 */
using System;
using System.Collections.Generic;
using System.IO;
using TellaDor.Configuration;
using TellaDor.Services;
using UIWidgets;
using UnityEngine;

namespace TrainingManager {
    public class DataSources {

        public ObservableList<ResultsParamValue> Infractions;
        public ObservableList<TMGoal> Goals;
        public ObservableList<TMGoal> SelectedGoals;

        public void InitializeDebug() {
            // The debug path reads the XML from Application.dataPath instead of the injected
            // configuration and adds the values without making localized copies.
            ResultDB resultsDB = ResultDB.LoadConfigFile($"{Application.dataPath}/configuration/data/ResultsParameters.xml");

            ResultsParam infractions = resultsDB.GetParamByID("RESULTS_INFRACTIONS");
            ResultsParam praxis_error = resultsDB.GetParamByID("RESULTS_PRAXIS_ERROR");
            Infractions = new ObservableList<ResultsParamValue>(true);
            Infractions.AddRange(infractions.Values);
            Infractions.AddRange(praxis_error.Values);
            Infractions.Sort(_funcResultParamValueComparer);
        }

        public void Initialize(IConfiguration configuration, ILocalizationService localization) {

            // Until the localization service reports ready, Infractions and Goals stay null. The
            // lambda fills them when the service raises OnServiceReady.
            if (localization.IsServiceReady) {
                InitInfractions(configuration, localization);

                InitGoals(localization);
            } else {
                localization.OnServiceReady += (service) => {
                    InitInfractions(configuration, localization);

                    InitGoals(localization);
                };
            }

        }

        private void InitInfractions(IConfiguration configuration, ILocalizationService localization) {
            ResultDB resultsDB = configuration.ResultsParametersDB;

            ResultsParam infractions = resultsDB.GetParamByID("RESULTS_INFRACTIONS");
            ResultsParam praxis_error = resultsDB.GetParamByID("RESULTS_PRAXIS_ERROR");
            // Each call builds a new list instead of appending, so running initialization again
            // does not duplicate entries.
            Infractions = new ObservableList<ResultsParamValue>(true);
            Infractions.AddRange(LocalizeValues(Infractions, infractions, localization));
            Infractions.AddRange(LocalizeValues(Infractions, praxis_error, localization));
            // Sorting after both AddRange calls merges the two parameters' values into a single
            // ascending order by ID.
            Infractions.Sort(_funcResultParamValueComparer);
        }

        private void InitGoals(ILocalizationService localization) {
            Goals = new ObservableList<TMGoal>(false);
        }

        public ObservableList<string> GetVideosForExercise(string exerciseId) {
            return GetListFromPath(exerciseId, "videos", "*.ogv");
        }

        public ObservableList<string> GetImagesForExercise(string exerciseId) {
            return GetListFromPath(exerciseId, "images", "*.png");
        }

        /// <summary>
        /// Looks in streamingAssetsPath/TrainingManager/{exerciseId}/{folder}. For example,
        /// exercise "E1" with "videos" and "*.ogv" lists the .ogv files directly in
        /// .../TrainingManager/E1/videos. Subfolders are not searched, and a missing folder gives
        /// an empty list rather than null.
        /// </summary>
        private static ObservableList<string> GetListFromPath(string exerciseId, string searchInExerciseLocalFolder, string fileMask) {
            ObservableList<string> returnValue;
            var pathForResourcesToFill = $"{Application.streamingAssetsPath}/TrainingManager/{exerciseId}/{searchInExerciseLocalFolder}";
            if (Directory.Exists(pathForResourcesToFill)) {
                returnValue = new ObservableList<string>(Directory.GetFiles(pathForResourcesToFill, fileMask), true);
            } else {
                returnValue = new ObservableList<string>();
            }
            return returnValue;
        }

        private readonly Comparison<ResultsParamValue> _funcResultParamValueComparer = ResultParamValueFuncComparer;

        private readonly Comparison<TMGoal> _funcGoalComparer = GoalFuncComparer;

        /// <summary>
        /// Returns a new array the same length as rp.Values, with each slot holding CloneLocalized
        /// of the matching value in the same order.
        /// </summary>
        private static ResultsParamValue[] LocalizeValues(ObservableList<ResultsParamValue> l, ResultsParam rp, ILocalizationService localization) {
            ResultsParamValue[] copy = new ResultsParamValue[rp.Values.Length];
            for (int i = 0; i < rp.Values.Length; i++) {
                // Copy of the const
                copy[i] = rp.Values[i].CloneLocalized(localization);
            }
            return copy;
        }

        /// <summary>
        /// IDs are compared as integers, so "10" sorts after "9" rather than before it as a string
        /// compare would. An ID that is not an integer makes int.Parse throw, which aborts the
        /// Sort.
        /// </summary>
        private static int ResultParamValueFuncComparer(ResultsParamValue x, ResultsParamValue y) {
            int valueX = int.Parse(x.ID);
            int valueY = int.Parse(y.ID);
            return valueX > valueY ? 1 : valueX < valueY ? -1 : 0;
        }

        /// <summary>
        /// Ordinal and case-insensitive, so aliases "goal" and "GOAL" compare equal.
        /// </summary>
        private static int GoalFuncComparer(TMGoal x, TMGoal y) {
            return String.Compare(x.Alias, y.Alias, StringComparison.OrdinalIgnoreCase);
        }
    }
}
