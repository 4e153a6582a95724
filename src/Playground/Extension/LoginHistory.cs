/*
 * Keeps the ordered list of past login records, with the most recent at the end, and persists it
 * as one encoded string under a single PlayerPrefs key. It loads once when constructed, and every
 * change made through Log or Last saves immediately.
 */
using System.Collections.Generic;
using UnityEngine;

using Playground;
using Playground.App;
using Playground.Extension;


namespace Playground.Extension
{
    public class LoginHistory
    {
        public LoginHistory()
        {
            // A missing key gives an empty string from PlayerPrefs.GetString, which decodes to an
            // empty list.
            mHistory = Load();
        }

        public static bool HasCachedHistory()
        {
            // Reports only whether the key exists; the stored string may still hold no decodable
            // records.
            return PlayerPrefs.HasKey(kLoginHistoryCacheKey);
        }

        // Properties
        public List<LoginRecord> Log
        {
            get
            {
                return mHistory;
            }

            // Replaces the list and persists it right away; later changes made to the returned
            // list itself are not saved.
            set
            {
                mHistory = value;
                Store(mHistory);
            }
        }

        public LoginRecord Last
        {
            get
            {
                // Throws ArgumentOutOfRangeException when the history is empty.
                return mHistory[mHistory.Count - 1];
            }

            set
            {
                // Remove and then Add move an entry already in the list to the end without
                // duplicating it. Remove uses default Equals, so only the same instance is
                // removed, not another record that CheckEqual would match.
                mHistory.Remove(value);
                mHistory.Add(value);
                Store(mHistory);
            }
        }


        // Internals
        private const string kLoginHistoryCacheKey = "QUAVATOR_SDE_LOGIN_HISTORY";
        private List<LoginRecord> mHistory;


        // Persistance
        private static void Store(List<LoginRecord> history)
        {
            Store(LoginRecord.EncodeList(history));
        }

        private static void Store(string history)
        {
            PlayerPrefs.SetString(kLoginHistoryCacheKey, history);
            // PlayerPrefs.Save writes to disk at once instead of waiting for the application to
            // quit.
            PlayerPrefs.Save();
        }

        private static List<LoginRecord> Load()
        {
            return LoginRecord.DecodeList(PlayerPrefs.GetString(kLoginHistoryCacheKey));
        }
    }
}
