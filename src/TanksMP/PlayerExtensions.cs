/*
 * Reads and writes team, name, shield, kills and deaths as room custom properties, keyed by a
 * one-letter prefix plus a view id, or with an extra "p" in front, plus a player id. All getters
 * go through Get, which yields null outside a room, and GetInt turns a missing value into 0. All
 * setters and both Add methods go through Set, which writes a one-entry Hashtable to the current
 * room. Add is a read-then-write increment built on GetInt and Set.
 */
using ExitGames.Client.Photon;

namespace TanksMP
{
    /// <summary>
    /// Team, name, shield, kills and deaths of tanks and players, kept in the room's properties by
    /// view id ("t1001") or player id ("pt1"): every client reads the same, bots have their own.
    /// Values are 0 (or "") until set.
    /// </summary>
    public static class PlayerExtensions
    {
        /// <summary>
        /// A view key is prefix plus view id, so the shield of view 1001 is "s1001"; player keys
        /// put "p" first, so kills of player 1 are "pk1".
        /// </summary>
        public const string team = "t";
        public const string name = "n";
        public const string shield = "s";
        public const string kills = "k";
        public const string deaths = "d";
        public const string player = "p";

        public static int GetTeamNew(this PhotonView view)
        {
            return GetInt(team + view.viewID);
        }

        public static void SetTeam(this PhotonView view, int teamIndex)
        {
            Set(team + view.viewID, teamIndex);
        }

        public static string GetName(this PhotonView view)
        {
            object value = Get(name + view.viewID);
            // A name never set reads as an empty string rather than null.
            return value == null ? string.Empty : (string)value;
        }

        public static void SetName(this PhotonView view, string playerName)
        {
            Set(name + view.viewID, playerName);
        }

        public static int GetShield(this PhotonView view)
        {
            return GetInt(shield + view.viewID);
        }

        public static void SetShield(this PhotonView view, int value)
        {
            Set(shield + view.viewID, value);
        }

        // kills of a bot (human tanks count on their PhotonPlayer)
        public static void AddKill(this PhotonView view)
        {
            Add(kills + view.viewID);
        }

        public static void AddDeath(this PhotonView view)
        {
            Add(deaths + view.viewID);
        }

        public static int GetTeamNew(this PhotonPlayer photonPlayer)
        {
            // Player keys keep the same prefixes behind "p", so player 1's team is "pt1" and never
            // matches a view key such as "t1".
            return GetInt(player + team + photonPlayer.ID);
        }

        public static void SetTeam(this PhotonPlayer photonPlayer, int teamIndex)
        {
            Set(player + team + photonPlayer.ID, teamIndex);
        }

        public static int GetKillAmount(this PhotonPlayer photonPlayer)
        {
            return GetInt(player + kills + photonPlayer.ID);
        }

        public static void AddKill(this PhotonPlayer photonPlayer)
        {
            Add(player + kills + photonPlayer.ID);
        }

        public static int GetDeadAmount(this PhotonPlayer photonPlayer)
        {
            return GetInt(player + deaths + photonPlayer.ID);
        }

        public static void AddDeath(this PhotonPlayer photonPlayer)
        {
            Add(player + deaths + photonPlayer.ID);
        }

        // nothing outside a room (after the disconnect at game over)
        static object Get(string key)
        {
            return PhotonNetwork.room == null ? null : PhotonNetwork.room.CustomProperties[key];
        }

        static int GetInt(string key)
        {
            object value = Get(key);
            // Stored values are boxed ints; a missing key or no room gives 0.
            return value == null ? 0 : (int)value;
        }

        static void Set(string key, object value)
        {
            // Unlike Get, this reads PhotonNetwork.room without a null check, so callers must be
            // in a room.
            PhotonNetwork.room.SetCustomProperties(new Hashtable { { key, value } }, null, false);
        }

        static void Add(string key)
        {
            // Increments from the stored value: with 2 stored this writes 3, and with nothing
            // stored it writes 1.
            Set(key, GetInt(key) + 1);
        }
    }
}
