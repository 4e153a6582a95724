/*
 * Login record for an SDE account with a name and password. It encodes as
 * "key<PLAYGROUND<name>pass", checks credentials locally, tells guest names apart, and launches
 * the SDE sign-in. On success it copies back the credentials and player key that App.Manager ends
 * up with.
 */
using Playground.App.Account;
using System;
using UnityEngine;

using Playground;
using Playground.App;
using Playground.Extension;


namespace Playground.Extension
{
    public class LoginRecordSDE : LoginRecord
    {
        public LoginRecordSDE(string name, string pass)
        {
            this.Name = name;
            this.Pass = pass;
        }

        // Properties
        public string Name { get; set; }
        public string Pass { get; set; }

        public override AccountType Type
        {
            get
            {
                return AccountType.PLAYGROUND;
            }
        }

        // Factory Methods
        public static LoginRecord Create(string meta)
        {
            LoginRecord record = null;

            if (!(string.IsNullOrEmpty(meta)))
            {
                // Name and password must be separated by exactly one '>'; for example
                // "alice>secret1" gives Name "alice" and Pass "secret1", while a value with no '>'
                // or with two of them gives null.
                string[] parts = meta.Split('>');
                if (parts.Length == 2)
                {
                    record = new LoginRecordSDE(parts[0], parts[1]);
                }
            }

            return record;
        }

        public static LoginRecord CreateFromCache()
        {
            // The credentials come from a newly constructed App.Manager account object.
            App.Account.Playground act = new App.Account.Playground();
            return new LoginRecordSDE(act.Name, act.Pass);
        }


        // Methods
        public override string Encode()
        {
            string result = Convert.ToString(this.Key);
            result += '<';
            // Writes the enum name, not a four-letter code. ToAccountType maps that unrecognized
            // text to PLAYGROUND, so the entry still decodes as an SDE record.
            result += this.Type.ToString();
            result += '<';
            result += this.Name;
            result += '>';
            result += this.Pass;
            return result;
        }

        public virtual bool LocalValidate()
        {
            // Name and Pass must be non-null, at least 5 characters long, different from each
            // other, and free of ',', '~', '<' and '>'; '~', '<' and '>' are the separators of the
            // stored history format. For example, "alice" with "secret1" passes, while "bob" fails
            // on length.
            return ((Name.Length > 4) && (Pass.Length > 4) && (string.Compare(Name, Pass) != 0) && 
                (!(Name.Contains(","))) && (!(Name.Contains("~"))) && (!(Name.Contains("<"))) && (!(Name.Contains(">"))) &&
                (!(Pass.Contains(","))) && (!(Pass.Contains("~"))) && (!(Pass.Contains("<"))) && (!(Pass.Contains(">"))));
        }


        public bool IsGuest()
        {
            // A name containing "GuestUser-" anywhere counts as a guest.
            return Name.Contains("GuestUser-");
        }


        public override void Launch(ReqDel del)
        {
            // DefaultToCreate is read at call time from LoginManager, so it must already be set.
            App.Manager.StartPlayground(this.Name, this.Pass, LoginManager.Instance.DefaultToCreate, (Error err) =>
            {
                if (err == Error.NONE)
                {
                    App.Account.Playground acc = (App.Account.Playground)App.Manager.Instance.Account;
                    // On success Name, Pass and Key are overwritten with what App.Manager holds,
                    // so the stored history keeps the credentials and key the server session ended
                    // up with.
                    this.Name = acc.Name;
                    this.Pass = acc.Pass;
                    this.Key = App.Manager.LocalPlayer.Key;
                }
                del(err);
            });
        }

        public override bool CheckEqual(LoginRecord b)
        {
            bool result = false;

            if (b.Type == AccountType.PLAYGROUND)
            {
                LoginRecordSDE other = (LoginRecordSDE)b;
                // Both Name and Pass must match; a different Key does not affect equality.
                result = ((this.Name == other.Name) && (this.Pass == other.Pass));
            }

            return result;
        }
    }
}
