// Stand-in for Photon PUN: PhotonPlayer, the one (local) player of this machine.
public class PhotonPlayer
{
    internal PhotonPlayer()
    {
    }

    public int ID => 1;

    public string NickName { get; set; } = string.Empty;
}
