// Stand-in for Photon PUN: Room, RoomOptions and TypedLobby of the one room run on this machine.
using ExitGames.Client.Photon;
using UnityEngine;

/// <summary>
/// Settings given to PhotonNetwork.CreateRoom.
/// </summary>
public class RoomOptions
{
    public byte MaxPlayers;
    public Hashtable CustomRoomProperties;
}

/// <summary>
/// Lobby a room is listed in; this machine has a single one.
/// </summary>
public class TypedLobby
{
}

/// <summary>
/// The room the local player is in.
/// </summary>
public class Room
{
    private readonly Hashtable customProperties = new Hashtable();

    internal Room(string name, RoomOptions options)
    {
        Name = name;
        IsOpen = true;
        if (options != null)
        {
            MaxPlayers = options.MaxPlayers;
            if (options.CustomRoomProperties != null)
            {
                customProperties.MergeFrom(options.CustomRoomProperties);
            }
        }
    }

    public string Name { get; private set; }

    public Hashtable CustomProperties
    {
        get { return customProperties; }
    }

    public bool IsOpen { get; set; }

    public byte MaxPlayers { get; set; }

    public int PlayerCount
    {
        get { return PhotonNetwork.playerList.Length; }
    }

    /// <summary>
    /// Merges the properties (a null value removes the key) unless `expectedValues` does not match,
    /// then sends OnPhotonCustomRoomPropertiesChanged(changed) to every script.
    /// </summary>
    public void SetCustomProperties(Hashtable propertiesToSet, Hashtable expectedValues, bool webForward)
    {
        if (propertiesToSet == null || !customProperties.Matches(expectedValues))
        {
            return;
        }

        Hashtable changed = new Hashtable(propertiesToSet);
        customProperties.MergeFrom(changed);
        Engine.Broadcast("OnPhotonCustomRoomPropertiesChanged", changed);
    }
}
