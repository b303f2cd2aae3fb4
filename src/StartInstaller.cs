/*
 * Binds the start scene's CommandHandler and a StartSceneManager.Settings built with 1.
 */
using Zenject;

public class StartInstaller : MonoInstaller
{
    public override void InstallBindings()
    {
        Container.Bind<CommandHandler>().AsSingle();
        Container.BindInstance(new StartSceneManager.Settings(1));
    }
}
