// Stand-in for Zenject: installers and the scene's context, driven by the engine stand-in's scene hooks.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Zenject
{
    public class MonoInstaller : MonoBehaviour
    {
        public DiContainer Container { get; internal set; }

        public virtual void InstallBindings()
        {
        }
    }

    public class SceneContext : MonoBehaviour, ISceneLoadHook
    {
        public List<MonoInstaller> Installers = new List<MonoInstaller>();

        public DiContainer Container { get; private set; }

        // Before any Awake: install, then inject every MonoBehaviour of the scene, inactive ones too.
        public void OnSceneBuilt()
        {
            Container = new DiContainer();
            foreach (var installer in Installers)
            {
                installer.Container = Container;
                installer.InstallBindings();
            }
            foreach (var root in SceneManager.GetActiveScene().GetRootGameObjects())
            {
                Container.InjectTree(root.transform);
            }
        }

        public void OnSceneAwake()
        {
            Container.Initialize();
        }

        // The scene ends: what its container made is disposed.
        void OnDestroy()
        {
            Container?.Dispose();
        }
    }
}
