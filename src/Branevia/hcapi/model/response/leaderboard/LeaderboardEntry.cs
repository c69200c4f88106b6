/*
 * Holds one leaderboard row from a server response, with value equality over all four fields and a
 * conversion of the stored time string to seconds.
 */
using System;

namespace Branevia.hcapi.model.response.leaderboard
{
    public class LeaderboardEntry
    {
        #region Attributes
        public string id;
        public int position;
        public string time;
        public string car;
        #endregion

        #region Constructors
        public LeaderboardEntry()
        {
        }

        public LeaderboardEntry(string id, int position, string time, string car)
        {
            this.id = id;
            this.position = position;
            this.time = time;
            this.car = car;
        }
        #endregion

        #region Overrides
        /// <summary>
        /// Two entries are equal only when the other object is a LeaderboardEntry and its id,
        /// position, time and car all match, with strings compared by value.
        /// </summary>
        public override bool Equals(object obj)
        {
            var v_entry = obj as LeaderboardEntry;
            if (v_entry == null)
            {
                return false;
            }

            if (id != v_entry.id)
            {
                return false;
            }

            if (position != v_entry.position)
            {
                return false;
            }

            if (time != v_entry.time)
            {
                return false;
            }

            if (car != v_entry.car)
            {
                return false;
            }

            return true;
        }

        public double GetTimeInSeconds()
        {
            // time holds whole milliseconds as text, so "83250" becomes 83.25. A null or
            // non-numeric string makes Int64.Parse throw.
            long v_ms = Int64.Parse(time);
            return v_ms / 1000d;
        }

        public override int GetHashCode()
        {
            // Hashes the same four fields joined with '|', so equal entries always give equal
            // hashes.
            return string.Format("{0}|{1}|{2}|{3}", id, position, time, car).GetHashCode();
        }
        #endregion
    }
}
