// Stand-in for Everyplay: the video-sharing SDK; the share modal only logs and counts the share.
using UnityEngine;

/// <summary>
/// Thumbnails of the recorded video; nothing is recorded here.
/// </summary>
public class EveryplayThumbnailPool : MonoBehaviour
{
    public int availableThumbnailCount
    {
        get { return 0; }
    }
}

public static class Everyplay
{
    /// <summary>
    /// How many times the sharing modal was shown.
    /// </summary>
    public static int SharesShown { get; private set; }

    public static void ShowSharingModal()
    {
        SharesShown++;
        Debug.Log("Everyplay: sharing modal shown (share " + SharesShown + ")");
    }
}
