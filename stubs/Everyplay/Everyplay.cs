// Stand-in for Everyplay: the video-sharing SDK; nothing is recorded and the share modal only logs.
using UnityEngine;

public class EveryplayThumbnailPool : MonoBehaviour
{
    public int availableThumbnailCount => 0;
}

public static class Everyplay
{
    public static void ShowSharingModal()
    {
        Debug.Log("Everyplay: sharing modal shown");
    }
}
