using Assets.Scripts.Data;
using ExitGames.Client.Photon;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TanksMP
{
    /// <summary>
    /// Starts a match: opens the room, loads the map and spawns the local player's tank there.
    /// </summary>
    public class NetworkManagerCustom : MonoBehaviour
    {
        public int CanConnectMinTime = 30;  //seconds left when the room closes for new players
        public int MatchTime = 180;         //seconds
        public byte MaxPlayers = 8;
        public string MapScene = "Desert";

        static NetworkManagerCustom instance;
        bool _spawnPending;

        void Awake()
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }

        public static NetworkManagerCustom GetInstance()
        {
            return instance;
        }

        // the menu's Play button: an offline match with bots
        public void Play()
        {
            PlayerPrefs.SetInt("TM_networkMode", 2);
            PhotonNetwork.offlineMode = true;
            PhotonNetwork.playerName = PlayerPrefs.GetString("TM_playerName", "Player");

            RoomOptions options = new RoomOptions();
            options.MaxPlayers = MaxPlayers;
            options.CustomRoomProperties = new Hashtable
            {
                { RoomExtensions.size, new int[RoomExtensions.initialArrayLength] },
                { RoomExtensions.score, new int[RoomExtensions.initialArrayLength] },
                { RoomExtensions.MatchTime, MatchTime }
            };
            PhotonNetwork.CreateRoom(null, options, null);

            _spawnPending = true;
            SceneManager.LoadScene(MapScene);
        }

        void Update()
        {
            // the map has loaded once its GameManager exists
            if (_spawnPending && SceneManager.GetActiveScene().name == MapScene && GameManager.GetInstance() != null)
            {
                _spawnPending = false;
                SpawnLocalTank();
            }
        }

        // the selected tank at its level, colour and decoration, on the least filled team
        void SpawnLocalTank()
        {
            GameManager gameManager = GameManager.GetInstance();
            ProgressManager progress = ProgressManager.Instance;
            TankTypeDefinition tank = TanksLibrary.Instance.GetTankDataForIndex(progress.SelectedTank);
            int team = gameManager.GetTeamFill();

            // the garage's choices ride along, so every client paints the tank the same;
            // a negative stored decoration colour is shown as 0, as the garage preview does
            int decoration = progress.SelectedTankDecoration;
            int material = System.Math.Max(0, progress.GetSelectedMaterialForDecoration(decoration));
            object[] data = new object[] { progress.GetTankLevel(progress.SelectedTank), true, progress.SelectedTankColor, decoration, material };
            GameObject obj = PhotonNetwork.Instantiate(tank.DisplayPrefab.name, gameManager.GetSpawnPosition(team), Quaternion.identity, 0, data);

            obj.GetComponent<Player>().GetView().SetTeam(team);
            PhotonNetwork.room.AddSize(team, 1);
            PhotonNetwork.player.SetTeam(team);
        }
    }
}
