/*
 * Opens the video sharing modal on request.
 */
namespace TanksMP
{
    public static class UnityEveryplayManager
    {
        public static void Share()
        {
            Everyplay.ShowSharingModal();
        }
    }
}
