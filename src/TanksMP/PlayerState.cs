/*
 * Stages of a player: playing, waiting to respawn, or game over.
 */
namespace TanksMP
{
    public enum PlayerState
    {
        Play = 0,
        WaitForRespawn,
        GameOver
    }
}
