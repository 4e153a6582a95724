/*
 * Login record for a Google Play account, identified by the account key string. It encodes as
 * "key<goog<ID". Its Launch runs the Google Play sign-in and, on success, refreshes ID from the
 * signed-in account. Equality compares ID.
 */
using Playground.App.Account;
using System;
using UnityEngine;

using Playground;
using Playground.App;
using Playground.Extension;


namespace Playground.Extension
{
    public class LoginRecordGooglePlay : LoginRecord
    {
        public LoginRecordGooglePlay(string id)
        {
            this.ID = id;
        }

        // Properties
        public string ID { get; set; }

        public override AccountType Type
        {
            get
            {
                return AccountType.GOOGLE;
            }
        }

        // Factory Methods
        public static LoginRecord Create(string meta)
        {
            LoginRecord record = null;

            if (!(string.IsNullOrEmpty(meta)))
            {
                record = new LoginRecordGooglePlay(meta);
            }

            return record;
        }

        public static LoginRecord CreateFromCache()
        {
            // The cached record has a null ID until Launch succeeds and fills it in.
            return new LoginRecordGooglePlay(null);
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

        public override void Launch(ReqDel del)
        {
            App.Manager.StartGooglePlay(LoginManager.Instance.DefaultToCreate, (Error err) =>
            {
                if (err == Error.NONE)
                {
                    GooglePlay acc = (GooglePlay)App.Manager.Instance.Account;
                    // ID is replaced with the key of the account App.Manager now holds, so the
                    // record stored in history reflects that account.
                    ID = acc.GetAccountKey();
                }
                del(err);
            });
        }

        public override bool CheckEqual(LoginRecord b)
        {
            bool result = false;

            if (b.Type == AccountType.GOOGLE)
            {
                LoginRecordGooglePlay other = (LoginRecordGooglePlay)b;
                // String equality, so two records whose IDs are both null also compare equal.
                result = (this.ID == other.ID);
            }

            return result;
        }
    }
}
