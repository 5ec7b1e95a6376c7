using DataBus;
using TellaDor.Services;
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
        }
    }
}
