/*
 * The studio's scene state: the SceneState named like the loaded scene, None for any other scene.
 */
using System;

namespace Assets.Scripts
{
    public static class SceneManager
    {
        public static SceneState State
        {
            get
            {
                SceneState state;
                Enum.TryParse(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name, out state);
                return state;
            }
        }
    }
}
