/*
 * Scene states matched by the active scene's name; None means no match.
 */
namespace Assets.Scripts
{
    public enum SceneState
    {
        None = 0,
        Home = 1,
    }
}
