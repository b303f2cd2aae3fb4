/*
 * Fills the main scene's Zenject container: services as singletons, plain settings objects for
 * SQLHandler and TalkingDataController, and the GameSceneManager instance that Scenes sets on this
 * installer. BindInterfacesAndSelfTo also binds each class's interfaces, so the container can call
 * those services through them.
 */
using Zenject;

public class GameInstaller : MonoInstaller
{
    public GameSceneManager GameSceneManager;

    public override void InstallBindings()
    {
        Container.Bind<CommandHandler>().AsSingle();
        Container.BindInstance(new SQLHandler.Settings { SystemDataTableName = "SystemData", TempDataTableTitle = "TempData" });
        Container.BindInstance(new SQLHandler.SystemSQLTitles { ExistTempDataSlotsTitle = "ExistTempDataSlots" });
        // Initialize runs in binding order: the save data loads before the time request.
        Container.BindInterfacesAndSelfTo<SQLHandler>().AsSingle();
        Container.BindInterfacesAndSelfTo<MessageManager>().AsSingle();
        Container.BindInterfacesAndSelfTo<TimeHandler>().AsSingle();
        Container.BindInterfacesAndSelfTo<LevelManager>().AsSingle();
        Container.Bind<GameLanguageManager>().AsSingle();
        Container.BindInstance(new TalkingDataController.Settings { Id = "game", Channel = "default" });
        Container.BindInterfacesAndSelfTo<TalkingDataController>().AsSingle();
        // Binds whatever the field holds when bindings are installed.
        Container.BindInstance(GameSceneManager);
        Container.Bind<IInventoryManager>().To<InventoryManager>().AsSingle();
        Container.Bind<ITalkManager>().To<TalkManager>().AsSingle();
    }
}
