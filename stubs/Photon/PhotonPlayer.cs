// Stand-in for Photon PUN: PhotonPlayer, the one (local) player of this machine.
using ExitGames.Client.Photon;
using UnityEngine;

/// <summary>
/// A player of the room with its own properties.
/// </summary>
public class PhotonPlayer
{
    private readonly Hashtable customProperties = new Hashtable();

    internal PhotonPlayer(int id, bool isLocal, string nickName)
    {
        ID = id;
        IsLocal = isLocal;
        NickName = nickName;
    }

    public int ID { get; private set; }

    public string NickName { get; set; }

    public bool IsLocal { get; private set; }

    /// <summary>
    /// The local player is the master while in a room.
    /// </summary>
    public bool IsMasterClient
    {
        get { return IsLocal && PhotonNetwork.isMasterClient; }
    }

    public Hashtable CustomProperties
    {
        get { return customProperties; }
    }

    /// <summary>
    /// Merges the properties (a null value removes the key) unless `expectedValues` does not match,
    /// then sends OnPhotonPlayerPropertiesChanged(object[] { player, changed }) to every script.
    /// </summary>
    public void SetCustomProperties(Hashtable propertiesToSet, Hashtable expectedValues = null, bool webForward = false)
    {
        if (propertiesToSet == null || !customProperties.Matches(expectedValues))
        {
            return;
        }

        Hashtable changed = new Hashtable(propertiesToSet);
        customProperties.MergeFrom(changed);
        Engine.Broadcast("OnPhotonPlayerPropertiesChanged", (object)new object[] { this, changed });
    }

    internal void ClearProperties()
    {
        customProperties.Clear();
    }
}
