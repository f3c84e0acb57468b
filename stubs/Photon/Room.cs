// Stand-in for Photon PUN: Room and RoomOptions of the one room run on this machine.
using ExitGames.Client.Photon;
using UnityEngine;

public class RoomOptions
{
    public byte MaxPlayers;
    public Hashtable CustomRoomProperties;
}

public class Room
{
    internal Room(RoomOptions options)
    {
        if (options != null && options.CustomRoomProperties != null)
        {
            CustomProperties.MergeFrom(options.CustomRoomProperties);
        }
    }

    public Hashtable CustomProperties { get; } = new Hashtable();

    public bool IsOpen { get; set; } = true;

    // Merges the properties (a null value removes the key), then sends
    // OnPhotonCustomRoomPropertiesChanged(propertiesToSet) to every script.
    public void SetCustomProperties(Hashtable propertiesToSet, Hashtable expectedValues, bool webForward)
    {
        CustomProperties.MergeFrom(propertiesToSet);
        Engine.Broadcast("OnPhotonCustomRoomPropertiesChanged", propertiesToSet);
    }
}
