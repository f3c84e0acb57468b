/*
 * Keeps team sizes, team scores and the remaining match time as Photon room custom properties
 * under the string keys below, so every client reads the same values. The Add methods change the
 * fetched array in place and then push the whole array back with SetCustomProperties. The getters
 * cast directly, so each property must already be set with the expected type.
 */
using UnityEngine;
using ExitGames.Client.Photon;

namespace TanksMP
{
    /// <summary>
    /// Provides all extended functions of the 'Room' class.
    /// </summary>
    public static class RoomExtensions
    {
        public const short initialArrayLength = 2; //app is 2 team

        public const string size = "size";
        public const string score = "score";
        public const string MatchTime = "MatchTime";

        public static int[] GetSize(this Room room)
        {
            return (int[])room.CustomProperties[RoomExtensions.size];
        }

        public static int[] AddSize(this Room room, int teamIndex, int value)
        {
            int[] array = RoomExtensions.GetSize(room);
            array[teamIndex] += value;
            room.SetCustomProperties(new Hashtable { { RoomExtensions.size, array } }, null, false);
           
            return array;
        }

        public static int[] GetScore(this Room room)
        {
            return (int[])room.CustomProperties[RoomExtensions.score];
        }

        public static int[] AddScore(this Room room, int teamIndex)
        {
            int[] array = RoomExtensions.GetScore(room);
            array[teamIndex]++;
            room.SetCustomProperties(new Hashtable { { RoomExtensions.score, array } }, null, false);
            return array;
        }

        public static int GetCurrentMatchTime(this Room room)
        {
            return (int)room.CustomProperties[RoomExtensions.MatchTime];
        }

        /// <summary>
        /// Clamps at zero and does nothing once the time is zero: time 3 with step 1 gives 2, time
        /// 1 with step 5 gives 0, and time 0 returns 0 without writing the property.
        /// </summary>
        public static int ReduceCurrentMatchTime(this Room room, int step = 1)
        {
            int time = GetCurrentMatchTime(room);
            if (time == 0)
            {
                return time;
            }
            time -= step;
          
            if (time < 0)
            {
                time = 0;
            }

            room.SetCustomProperties(new Hashtable { { RoomExtensions.MatchTime, time} }, null, false);
     
            return time;
        }
    }
}
