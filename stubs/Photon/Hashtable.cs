// Stand-in for Photon PUN: ExitGames.Client.Photon.Hashtable, the property table of rooms and players.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
    /// <summary>
    /// Property table; reading a missing key gives null (as Photon's Hashtable does).
    /// </summary>
    public class Hashtable : Dictionary<object, object>
    {
        public Hashtable()
        {
        }

        public Hashtable(IDictionary<object, object> source) : base(source)
        {
        }

        public new object this[object key]
        {
            get
            {
                object value;
                return TryGetValue(key, out value) ? value : null;
            }
            set { base[key] = value; }
        }

        /// <summary>
        /// Writes every entry of `changes` into this table; a null value removes its key.
        /// </summary>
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

        /// <summary>
        /// True when every key of `expected` holds an equal value here (Photon's check-and-swap).
        /// </summary>
        internal bool Matches(Hashtable expected)
        {
            if (expected == null)
            {
                return true;
            }

            foreach (KeyValuePair<object, object> entry in expected)
            {
                if (!Equals(this[entry.Key], entry.Value))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
