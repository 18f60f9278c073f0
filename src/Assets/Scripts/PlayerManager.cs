/*
 * Manager that keeps a reference to the player's state component.
 */
namespace Assets.Scripts
{
    public class PlayerManager : ManagerSingletone<PlayerManager>
    {
        public PlayerState playerState;
    }
}
