namespace TanksMP
{
    /// <summary>
    /// Sharing of the match recording.
    /// </summary>
    public static class UnityEveryplayManager
    {
        public static void Share()
        {
            Everyplay.ShowSharingModal();
        }
    }
}
