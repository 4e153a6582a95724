/*
 * Login record for a Game Center account, identified by an ID string. It encodes as "key<appl<ID",
 * launches the Game Center sign-in through App.Manager, and compares equal only to another Game
 * Center record with the same ID.
 */
using System;
using UnityEngine;

using Playground;
using Playground.App;
using Playground.Extension;


namespace Playground.Extension
{
    public class LoginRecordGameCenter : LoginRecord
    {
        public LoginRecordGameCenter(string id)
        {
            this.ID = id;
        }

        // Properties
        public string ID { get; set; }

        public override AccountType Type
        {
            get
            {
                return AccountType.GAME_CENTER;
            }
        }

        // Factory Methods
        public static LoginRecord Create(string meta)
        {
            LoginRecord record = null;

            if (!(string.IsNullOrEmpty(meta)))
            {
                // Any non-empty string is accepted as the ID; an empty one gives null, which
                // DecodeList drops.
                record = new LoginRecordGameCenter(meta);
            }

            return record;
        }

        public static LoginRecord CreateFromCache()
        {
            // Always returns null, so LoginRecord.Create(GAME_CENTER) also yields null.
            return null;
        }

        public override void Launch(ReqDel del)
        {
            // Passes the caller's callback straight to App.Manager; unlike the Google Play record
            // it does not update ID on success.
            App.Manager.StartGameCenter(LoginManager.Instance.DefaultToCreate, del);
        }

        public override string Encode()
        {
            string result = Convert.ToString(this.Key);
            result += '<';
            result += ToStringCode(this.Type);
            result += '<';
            result += this.ID;
            return result;
        }

        public override bool CheckEqual(LoginRecord b)
        {
            bool result = false;

            // The Type check guards the cast; a record of any other type is never equal.
            if (b.Type == AccountType.GAME_CENTER)
            {
                LoginRecordGameCenter other = (LoginRecordGameCenter)b;
                result = (this.ID == other.ID);
            }

            return result;
        }
    }
}
