/*
 * Scene changes go through the Loading scene: Load stores the target in a static field, and
 * LoaderCallback later loads it asynchronously.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Loader
{
    public enum Scene
    {
        MainMenu,
        Loading,
        NewGame,
        Crossroads,
        Dungeon,
        Settings
    }

    private static Scene targetScene;

    public static void Load(Scene targetScene)
    {
        Loader.targetScene = targetScene;
        SceneManager.LoadScene(Scene.Loading.ToString());
    }

    /// <summary>
    /// Adds the scene on top of the open ones, bypassing the Loading scene and the stored target.
    /// </summary>
    public static void LoadAdditive(Scene targetScene)
    {
        SceneManager.LoadScene(targetScene.ToString(), LoadSceneMode.Additive);
    }

    public static void LoaderCallback()
    {
        // On Update callback, loads new scene after loading menu is displayed by Unity engine
        SceneManager.LoadSceneAsync(targetScene.ToString());
    }
}
