using TrainingManager;

namespace TellaDor.Services.TrainingManager
{
    public interface ITMSceneService
    {
        /// <summary>
        /// The options panel open in the scene, so the service can close it.
        /// </summary>
        PanelController ItemOptionsPanel { get; set; }
    }

    public class TMSceneService : ITMSceneService
    {
        public PanelController ItemOptionsPanel { get; set; }
    }
}
