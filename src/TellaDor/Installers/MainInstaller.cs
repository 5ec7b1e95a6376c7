/*
 * Registers with Zenject the services and scene components that the scripts inject, each as one
 * instance shared by every injection. Plain classes are built by the container, while bindings
 * with FromComponentInHierarchy use a component already in the scene, so those objects must exist
 * in it. BindInterfacesTo exposes a class only through the interfaces it implements.
 */
using DataBus;
using TellaDor.Services;
using TellaDor.Services.TrainingManager;
using TrainingManager;
using TrainingManager.UI;
using Zenject;

namespace TellaDor.Installers
{
    /// <summary>
    /// Binds the services and the scene components the scripts inject.
    /// </summary>
    public class MainInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            Container.Bind<IDataBus>().To<DataBusService>().AsSingle();
            Container.Bind<ICoroutineService>().To<CoroutineService>().FromComponentInHierarchy().AsSingle();
            Container.Bind<IGUIService>().To<GUIService>().AsSingle();
            Container.Bind<VehicleDatabase>().AsSingle();

            // Binding it as IInitializable too makes Zenject call Initialize when the scene
            // initializes, which loads the texts; until then Get returns each key unchanged.
            Container.BindInterfacesTo<LocalizationService>().AsSingle();
            Container.Bind<Configuration.IConfiguration>().To<Configuration.Configuration>().AsSingle();
            Container.Bind<ITrainingManagerEditorGlobalService>().To<TrainingManagerEditorGlobalService>().AsSingle();
            Container.Bind<TMDialogManager>().FromComponentInHierarchy().AsSingle();
            Container.Bind<TMRuntimeDialog>().FromComponentInHierarchy().AsSingle();
            Container.Bind<TMConfigMenu>().FromComponentInHierarchy().AsSingle();

            Container.Bind<IInputService>().To<InputService>().AsSingle();
            Container.Bind<IAWSCameraService>().To<AWSCameraService>().FromComponentInHierarchy().AsSingle();
            Container.Bind<IVehicleService>().To<VehicleService>().FromComponentInHierarchy().AsSingle();
            Container.Bind<ITMSceneService>().To<TMSceneService>().AsSingle();
            Container.Bind<AddItemController>().FromComponentInHierarchy().AsSingle();
            Container.BindInterfacesTo<TMInputToEntitiesManager>().FromComponentInHierarchy().AsSingle();
        }
    }
}
