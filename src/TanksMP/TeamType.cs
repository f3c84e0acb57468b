/*
 * The two teams; UIGame picks a team's score text by this.
 */
namespace TanksMP
{
    public enum TeamType
    {
        Red,
        Blue
    }
}
