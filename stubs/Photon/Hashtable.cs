// Stand-in for Photon PUN: ExitGames.Client.Photon.Hashtable, the property table of rooms.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
    // Reading a missing key gives null, as in Photon.
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key] => TryGetValue(key, out object value) ? value : null;

        // A null value removes its key.
        internal void MergeFrom(Hashtable changes)
        {
            foreach (KeyValuePair<object, object> entry in changes)
            {
                if (entry.Value == null)
                {
                    Remove(entry.Key);
                }
                else
                {
                    base[entry.Key] = entry.Value;
                }
            }
        }
    }
}
