// Stand-in for Photon PUN: PhotonNetwork, a game server that runs one room on this machine for one human player.
using System.Collections.Generic;
using UnityEngine;

// One local player, the master while in the room.
public static class PhotonNetwork
{
    private static readonly Dictionary<int, object[]> instantiationData = new Dictionary<int, object[]>();
    private static int nextViewId = 1001;
    private static int nextInstantiationId = 1;

    // Counts as connected; Disconnect turns it off.
    public static bool offlineMode { get; set; }

    public static bool connected => offlineMode || room != null;

    public static bool inRoom => room != null;

    public static bool isMasterClient => room != null;

    public static Room room { get; private set; }

    public static PhotonPlayer player { get; } = new PhotonPlayer();

    public static PhotonPlayer[] playerList => room != null ? new[] { player } : new PhotonPlayer[0];

    public static string playerName
    {
        get => player.NickName;
        set => player.NickName = value;
    }

    // Opens the room and joins it at once.
    public static void CreateRoom(string roomName, RoomOptions roomOptions, object typedLobby)
    {
        if (room != null)
        {
            Debug.LogError("CreateRoom failed: already in a room");
            return;
        }

        room = new Room(roomOptions);
    }

    // Leaves the room and the server: room, view ids and offline mode start afresh.
    public static void Disconnect()
    {
        room = null;
        offlineMode = false;
        instantiationData.Clear();
        nextViewId = 1001;
        nextInstantiationId = 1;
    }

    // Makes the registered prefab of that name, owned by the local player, each PhotonView with a new view id.
    // As in PUN, the ids, the owner and the data are there when the clone's Awake runs.
    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data = null)
    {
        GameObject prefab = Resources.Load<GameObject>(prefabName);
        if (prefab == null)
        {
            Debug.LogError("PhotonNetwork.Instantiate: no prefab named " + prefabName);
            return null;
        }

        PhotonView[] prefabViews = prefab.GetComponentsInChildren<PhotonView>(true);
        int instantiationId = nextInstantiationId++;
        instantiationData[instantiationId] = data;
        foreach (PhotonView view in prefabViews)
        {
            view.Assign(nextViewId++, player.ID, instantiationId);
        }

        // The clone copies the views' serialized ids; the prefab's are cleared again.
        try
        {
            return Object.Instantiate(prefab, position, rotation);
        }
        finally
        {
            foreach (PhotonView view in prefabViews)
            {
                view.Assign(0, 0, 0);
            }
        }
    }

    internal static object[] GetInstantiationData(int instantiationId)
    {
        return instantiationData.TryGetValue(instantiationId, out object[] data) ? data : null;
    }
}
