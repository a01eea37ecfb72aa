/*
 * Loads the scene whose name matches the Scene member's name.
 */
using UnityEngine.SceneManagement;

public static class SceneSwitcher
{
    public static void SwitchScene(Scene scene)
    {
        SceneManager.LoadScene(scene.ToString());
    }
}
