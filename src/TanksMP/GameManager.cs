/*
 * Runs a two-team Photon match on each client. Awake registers the singleton and the ad callback.
 * Start spends one energy, then either holds the master behind a loading screen until a second
 * player joins or starts the match clock at once. The clock coroutine checks IsGameOver every
 * second, and only the master counts the shared room time down, so every client reads one timer
 * from the room properties. A local death goes through DisplayDeath, then either an ad or the
 * respawn countdown, and ends in CmdRespawn; game over disables the local player and disconnects
 * after three seconds.
 */
using Photon;
using System;
using System.Collections;
using UnityEngine;
using Assets.Scripts.Framework;
using Assets.Scripts.Data;
using ExitGames.Client.Photon;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;

namespace TanksMP
{
    public class GameManager : PunBehaviour
    {
        public UIGame ui;
        public Team[] teams;
        /// <summary>
        /// Invoked at most once per GameManager, the first time IsTimeOver sees the room time at or
        /// below zero; _isTimeOvered blocks any repeat.
        /// </summary>
        public Action MatchTimeOverAction;
        bool _isTimeOvered;

        [HideInInspector]
        public Player localPlayer;


        #region private      
        /// <summary>
        /// Set in Awake, so GetInstance returns the most recently awakened GameManager.
        /// </summary>
        static GameManager instance;
        /// <summary>
        /// -1 means no winner; DisplayGameOver leaves it unchanged when both team scores are equal.
        /// </summary>
        int _winTeamIndex = -1;
        /// <summary>
        /// _lastKillsAmount is the current kill streak and _lastKillShowTime is when it last
        /// changed; Update uses the time to decay the streak one step every five seconds.
        /// </summary>
        float _lastKillShowTime;
        int _lastKillsAmount;
        #endregion


        #region config       
        /// <summary>
        /// Any team reaching this score ends the match in IsGameOver.
        /// </summary>
        public int maxScore = 30;       //for win
        public int respawnTime = 5;     //player's waiting time after the death
        public int WaitTimeIfOne = 15;  //wait time for the second player in game mode 'FindPlayerFast'
        #endregion


        #region statistics    
        public bool GameOver { get; private set; }
        public int DoubleKillAmount { get; private set; }
        public int TripleKillAmount { get; private set; }
        #endregion


        #region MonoBehaviour CALLBACKS    
        void Awake()
        {
            instance = this;

            UnityAdsManager.adResultEvent += HandleAdResult;
        }

        void Start()
        {          
            // Must run before the match clock starts, because StartMatchTime reads CurrentMap for
            // its background music.
            MapsLibrary.Instance.SetupCurrentMap(SceneManager.GetActiveScene().name);

            //removing one ticket (on local client)
            ProgressManager.Instance.RemoveEnergy(1);

            //that code for the host player only
            if (PhotonNetwork.isMasterClient)
            {              
                // The master may be alone in a new room, so its clock waits until a second player
                // arrives or the wait limit passes.
                StartCoroutine(StartLoadingScreen());
            }
            else
            {              
                // Joining clients skip the wait and start their clock immediately.
                StartMatchTime();
            }
        }
               
       
        void Update()
        {
            // Decays the kill streak every frame; see UpdateLastKills.
            UpdateLastKills();
        }

        void OnApplicationPause(bool pauseStatus)
        {
            // Only the master saves progress and disconnects when the app is paused; other clients
            // keep their connection, and resuming does nothing here.
            if (pauseStatus && PhotonNetwork.isMasterClient)
            {
                ProgressManager.Instance.SaveData();
                PhotonNetwork.Disconnect();
            }
        }

        void OnDestroy()
        {
            UnityAdsManager.adResultEvent -= HandleAdResult;
        }
        #endregion


        public void SetLocalPlayer(Player player)
        {
            localPlayer = player;
        }
        
        /// <summary>
        /// Shows the loading screen and checks the room's total player count once per second, for
        /// up to WaitTimeIfOne seconds. With WaitTimeIfOne at 15, a second player arriving after
        /// four seconds ends the wait on the fifth check; if nobody joins, the match starts alone
        /// after 15 seconds.
        /// </summary>
        IEnumerator StartLoadingScreen()
        {
            int i = 0;

            ui.ShowLoadingScreen(true);

            while (i < WaitTimeIfOne)
            {
                int size = GetRoomSize();
                //waiting players
                if (size > 1)
                {
                    // Jumps the counter to the limit so the loop exits without another one-second
                    // wait.
                    i = WaitTimeIfOne;
                }
                else
                {
                    yield return new WaitForSeconds(1);
                    i++;
                }                
            }

            ui.ShowLoadingScreen(false);

            StartMatchTime();
        }

        public static GameManager GetInstance()
        {
            return instance;
        }

        public static bool isMaster()
        {
            return PhotonNetwork.isMasterClient;
        }


        #region MATCH TIME       
        public void StartMatchTime()
        {                  
            //start game timer
            StartCoroutine(ReduceMatchTime());

            //play music
            AudioManager.PlayMusic(MapsLibrary.Instance.CurrentMap.BackMusic, MapsLibrary.Instance.CurrentMap.BackMusicVolume, true);
        }

        /// <summary>
        /// Each second this stops if the match is over; otherwise it lets the master tick the
        /// shared time down, then closes the room to new joins once the remaining time is at or
        /// below the minimum needed to connect. The IsGameOver check also drives IsTimeOver, which
        /// raises MatchTimeOverAction.
        /// </summary>
        IEnumerator ReduceMatchTime()
        {
            while (true)
            {
                if (IsGameOver())
                    yield break;

                yield return new WaitForSeconds(1);
                                
                if (PhotonNetwork.isMasterClient)
                    PhotonNetwork.room.ReduceCurrentMatchTime();
                
                // Any client may run this check; the IsOpen test stops it from setting the
                // property again once the room is closed.
                if (PhotonNetwork.room.IsOpen && PhotonNetwork.room.GetCurrentMatchTime() <= NetworkManagerCustom.GetInstance().CanConnectMinTime)
                {                    
                    //closing room
                    PhotonNetwork.room.IsOpen = false;
                }
            }
        }

        /// <summary>
        /// Sums the per-team counts from the room's size property, so [1, 1] gives 2.
        /// </summary>
        int GetRoomSize()
        {
            int summ = 0;
            int[] array = PhotonNetwork.room.GetSize();
            for (int i = 0; i < array.Length; i++)
            {
                summ += array[i];
            }
            return summ;
        }

        #endregion


        #region TEAM CONTROLLER 

        /// <summary>
        /// Returns the index of the team with the fewest players and keeps the lowest index on
        /// ties: sizes [3, 2] give 1 and [2, 2] give 0. The size array must hold at least
        /// teams.Length entries.
        /// </summary>
        public int GetTeamFill()
        {
            int[] array = PhotonNetwork.room.GetSize();
            int index = 0;
            int min = array[0];
            for (int i = 0; i < teams.Length; i++)
            {
                if (array[i] < min)
                {
                    //less filled team
                    min = array[i];
                    index = i;
                }
            }
            return index;
        }

        /// <summary>
        /// Returns the first index other than myTeamIndex, so with two teams 0 maps to 1 and 1 maps
        /// to 0; it returns 0 if no other team exists.
        /// </summary>
        public int GetOtherTeam(int myTeamIndex)
        {
            for (int i = 0; i < teams.Length; i++)
            {
                if (i != myTeamIndex)
                {
                    return i;
                }
            }
            return 0;
        }


        /// <summary>
        /// Picks a random spawn point of the team. If that point has a BoxCollider, it samples x
        /// and z inside the collider bounds at the collider's height, makes at most ten tries until
        /// the bounds contain the point, and returns the last sample even if none fit.
        /// </summary>
        public Vector3 GetSpawnPosition(int teamIndex)
        {
            //spawn points in a team
            int n =  UnityEngine.Random.Range(0, teams[teamIndex].spawns.Length);
            Vector3 myPosition = teams[teamIndex].spawns[n].position;

            //if does not have a collider, then return just transform.position
            BoxCollider col = teams[teamIndex].spawns[n].GetComponent<BoxCollider>();
            if (col != null)
            {
                int res = 10; //10 attempts for find a position
                myPosition.y = col.transform.position.y;
                do
                {
                    myPosition.x = UnityEngine.Random.Range(col.bounds.min.x, col.bounds.max.x);
                    myPosition.z = UnityEngine.Random.Range(col.bounds.min.z, col.bounds.max.z);
                    res--;
                }
                while (!col.bounds.Contains(myPosition) && res > 0);
            }

            return myPosition;
        }

        #endregion


        /// <summary>
        /// Subscribed in Awake and removed in OnDestroy. A finished or skipped ad respawns the
        /// local player at once, with no countdown. A failed ad falls back to the normal death
        /// screen and passes skipAd, so no second ad is tried.
        /// </summary>
        void HandleAdResult(ShowResult result)
        {
            switch (result)
            {              
                case ShowResult.Finished:                  
                case ShowResult.Skipped:
                    
                    if (localPlayer != null)
                    {
                        //respawn
                        localPlayer.CmdRespawn();
                    }
                    break;
              
                case ShowResult.Failed:
                   //just displaying death (without new ad)
                    DisplayDeath(true);
                    break;
            }
        }

        /// <summary>
        /// True when any team's score reaches maxScore (with maxScore 30, scores [30, 12] end the
        /// match) or when the room time has run out. The score array must cover teams.Length
        /// entries.
        /// </summary>
        public bool IsGameOver()
        {
            bool flag = false;
            int[] array = PhotonNetwork.room.GetScore();
            for (int i = 0; i < teams.Length; i++)
            {     
                //if team score more maxScore values then game over      
                if (array[i] >= maxScore)
                {
                    flag = true;
                    break;
                }
            }

            if (IsTimeOver())
            {
                flag = true;
            }
            return flag;
        }

        /// <summary>
        /// Reports whether the shared room time is at or below zero and raises MatchTimeOverAction
        /// on the first such call; ReduceMatchTime reaches it every second through IsGameOver.
        /// </summary>
        public bool IsTimeOver()
        {
            bool timeout = PhotonNetwork.room.GetCurrentMatchTime() <= 0;
            if (timeout && !_isTimeOvered)
            {
                _isTimeOvered = true;
                if(MatchTimeOverAction != null)
                {
                    MatchTimeOverAction();
                }
            }

            return timeout;
        }

        /// <summary>
        /// Bounds-checked lookup: an out-of-range index logs a warning and returns null instead of
        /// throwing.
        /// </summary>
        public Team GetTeamByIndex(int index)
        {
            if (teams.Length > index && index >= 0)
            {
                return teams[index];
            }

            Debug.LogWarning("Not found team for index: " + index);
            return null;
        }
             
        // call on local client when his player is die
        public void DisplayDeath(bool skipAd = false)
        {           
            Player killedBy = null;

            // localPlayer must be set through SetLocalPlayer before a death is shown, because it
            // is dereferenced here without a check.
            if (localPlayer.killedBy != null)
            {
                killedBy = localPlayer.killedBy.GetComponent<Player>();
            }

            //for reduce ad frequency
            if (!skipAd && UnityAdsManager.ShowAd())
            { 
                //ad is shows
                return;
            }
                
            // Reached when skipAd is set or no ad was shown. If an ad did show, the method has
            // already returned and HandleAdResult handles the respawn.
            ui.Weapons.StopRefill();
            // A death with no recorded killer skips the death text but still starts the countdown.
            if (killedBy != null)
            {
                //displaying death by player name
                ui.SetDeathText(killedBy.GetView().GetName(), teams[killedBy.GetView().GetTeamNew()]);
            }
            
            //waning respawn timer   
            StartCoroutine(SpawnRoutine());
        }

        /// <summary>
        /// Updates the UI every frame with the seconds left. With respawnTime 5, the shown delay
        /// falls from about 5 to 0; then the death UI is cleared and a respawn is requested.
        /// </summary>
        IEnumerator SpawnRoutine()
        {
            float targetTime = Time.time + respawnTime;
            while (targetTime - Time.time > 0)
            {
                ui.SetSpawnDelay(targetTime - Time.time);
             
                yield return null;
            }

            ui.DisableDeath();

            //spawning my player on server (and sending clients)            
            localPlayer.CmdRespawn();
        }


        /// <summary>
        /// The winner comes from the first two score entries only: [30, 28] gives 0, [12, 30] gives
        /// 1, and a tie keeps the previous _winTeamIndex, which starts at -1.
        /// </summary>
        public void DisplayGameOver(int teamIndex)
        {
            GameOver = true;
            int[] array = PhotonNetwork.room.GetScore();
            if (array[0] > array[1])
            {
                _winTeamIndex = 0;
            }
            else if (array[1] > array[0])
            {
                _winTeamIndex = 1;
            }

            //only for local player
            localPlayer.enabled = false;
            
            //enable full Dark UI Mask
            localPlayer.camFollow.HideMask(true);

            //display on UI
            ui.SetGameOverText(_winTeamIndex);

            StartCoroutine(DisplayGameOver());
        }

        //only for local client
        IEnumerator DisplayGameOver()
        {
            // The three-second wait keeps the game-over text on screen before the share dialog
            // appears and the connection drops.
            yield return new WaitForSeconds(3);

            ui.ShowShareDialog(_winTeamIndex);
            PhotonNetwork.Disconnect();
        }
        #region SHOW KILLS

        /// <summary>
        /// Lowers the streak by one for each five seconds without a kill and resets the timestamp
        /// at each step, so a streak of 3 reaches 0 after about 15 quiet seconds.
        /// </summary>
        void UpdateLastKills()
        {
            if (_lastKillsAmount > 0 && Time.time > _lastKillShowTime + 5)
            {
                _lastKillsAmount--;
                _lastKillShowTime = Time.time;
            }
        }

        /// <summary>
        /// Each kill raises the streak and restarts its decay timer. A second kill within five
        /// seconds of the first shows a double kill and a third shows a triple kill. A fourth kill
        /// while the streak is still running falls to the else branch and shows a single kill.
        /// </summary>
        public void ShowAmountKills()
        {
            _lastKillsAmount++;
            _lastKillShowTime = Time.time;

            if (_lastKillsAmount == 2)
            {
                ui.KillView.ShowDoubleKill();
                DoubleKillAmount++;
            }
            else if (_lastKillsAmount == 3)
            {
                ui.KillView.ShowTripleKill();
                TripleKillAmount++;
            }
            else
            {
                ui.KillView.ShowOneKill();
            }
        }
        #endregion
    }
}
