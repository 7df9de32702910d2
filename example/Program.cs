using UnityEngine;
using UnityEngine.SceneManagement;

namespace Example
{
    public static class Program
    {
        public static int Main()
        {
            SceneManager.sceneLoaded += (scene, mode) =>
            {
                if (scene.name == "Menu") MenuScene.Build();
            };
            SceneManager.LoadScene("Menu");
            EngineHost.Frame();
            return 0;
        }
    }
}
