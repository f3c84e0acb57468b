// Stand-in for Photon PUN: PhotonNetwork, a game server that runs one room on this machine for one human player.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The network: one local player, who is the master while in the room.
/// </summary>
public static class PhotonNetwork
{
    private const int FirstViewId = 1001;

    private static readonly PhotonPlayer localPlayer = new PhotonPlayer(1, true, string.Empty);
    private static readonly Dictionary<int, object[]> instantiationData = new Dictionary<int, object[]>();
    private static int nextViewId = FirstViewId;
    private static int nextInstantiationId = 1;

    /// <summary>
    /// Offline mode counts as connected; Disconnect turns it off.
    /// </summary>
    public static bool offlineMode { get; set; }

    public static bool connected
    {
        get { return offlineMode || room != null; }
    }

    public static bool inRoom
    {
        get { return room != null; }
    }

    public static bool isMasterClient
    {
        get { return room != null; }
    }

    public static Room room { get; private set; }

    public static PhotonPlayer player
    {
        get { return localPlayer; }
    }

    /// <summary>
    /// The players of the room: the local player while in it, else none.
    /// </summary>
    public static PhotonPlayer[] playerList
    {
        get { return room != null ? new[] { localPlayer } : new PhotonPlayer[0]; }
    }

    public static string playerName
    {
        get { return localPlayer.NickName; }
        set { localPlayer.NickName = value; }
    }

    /// <summary>
    /// Opens the room and joins it at once, then sends OnCreatedRoom and OnJoinedRoom to every script.
    /// </summary>
    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        if (room != null)
        {
            Debug.LogError("CreateRoom failed: already in room " + room.Name);
            return false;
        }

        room = new Room(roomName, roomOptions);
        Engine.Broadcast("OnCreatedRoom");
        Engine.Broadcast("OnJoinedRoom");
        return true;
    }

    /// <summary>
    /// Leaves the room and the server: room, players' properties, view ids and offline mode start afresh.
    /// Sends OnLeftRoom when a room was left.
    /// </summary>
    public static void Disconnect()
    {
        bool wasInRoom = room != null;
        room = null;
        offlineMode = false;
        localPlayer.ClearProperties();
        instantiationData.Clear();
        nextViewId = FirstViewId;
        nextInstantiationId = 1;

        if (wasInRoom)
        {
            Engine.Broadcast("OnLeftRoom");
        }
    }

    /// <summary>
    /// Makes the registered prefab of that name, owned by the local player; each PhotonView in it gets a new
    /// view id. As in PUN, the ids, the owner and the data are already there when the clone's Awake runs.
    /// </summary>
    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data = null)
    {
        GameObject prefab = Resources.Load<GameObject>(prefabName);
        if (prefab == null)
        {
            Debug.LogError("PhotonNetwork.Instantiate: no prefab named " + prefabName);
            return null;
        }

        PhotonView[] prefabViews = prefab.GetComponentsInChildren<PhotonView>(true);
        int[] viewIds = new int[prefabViews.Length];
        int instantiationId = nextInstantiationId++;
        instantiationData[instantiationId] = data;

        for (int i = 0; i < prefabViews.Length; i++)
        {
            viewIds[i] = nextViewId++;
            prefabViews[i].Assign(viewIds[i], localPlayer.ID, instantiationId);
        }

        GameObject clone;
        try
        {
            clone = Object.Instantiate(prefab, position, rotation);
        }
        finally
        {
            foreach (PhotonView view in prefabViews)
            {
                view.Assign(0, 0, 0);
            }
        }

        PhotonView[] views = clone.GetComponentsInChildren<PhotonView>(true);
        for (int i = 0; i < views.Length && i < viewIds.Length; i++)
        {
            views[i].Assign(viewIds[i], localPlayer.ID, instantiationId);
        }

        return clone;
    }

    internal static object[] GetInstantiationData(int instantiationId)
    {
        object[] data;
        return instantiationData.TryGetValue(instantiationId, out data) ? data : null;
    }
}
