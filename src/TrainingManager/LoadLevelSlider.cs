/*
 * Declares a MonoBehaviour with no fields or behaviour of its own.
 */
using TellaDor.Services;
using TellaDor.ViewControllers;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Zenject;

namespace TrainingManager {
    public class LoadLevelSlider : MonoBehaviour {
    }
}
