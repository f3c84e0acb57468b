/*
 * Spawns networked bots in one game mode only. Awake disables the component unless the saved
 * network mode is 2, and a disabled component does not get its Start coroutine run.
 */
using UnityEngine;

namespace TanksMP
{
    // Simple component to spawn bots
    public class BotSpawner : Photon.PunBehaviour
    {
        public int maxBots;

        public GameObject[] prefabs;

        private void Awake()
        {
            if (PlayerPrefs.GetInt("TM_networkMode") != 2)
                enabled = false;
        }

        private System.Collections.IEnumerator Start()
        {
            yield return new WaitForSeconds(1f);

            // Each bot is a random prefab, instantiated by name through Photon. It is put on the
            // team GetTeamFill returns and counted into that team's size in the room, with a
            // quarter second between spawns.
            for (int i = 0; i < maxBots; i++)
            {
                int randIndex = Random.Range(0, prefabs.Length);
                GameObject obj=PhotonNetwork.Instantiate(prefabs[randIndex].name, Vector3.zero, Quaternion.identity, 0);
                Player p = obj.GetComponent<Player>();
                p.GetView().SetTeam(GameManager.GetInstance().GetTeamFill());
                PhotonNetwork.room.AddSize(p.GetView().GetTeamNew(), 1);
                yield return new WaitForSeconds(0.25f);
            }
        }
    }
}
