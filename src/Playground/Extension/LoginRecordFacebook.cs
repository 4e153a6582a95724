/*
 * Record type for Facebook accounts, with no data of its own; it inherits every base behaviour,
 * including an empty Encode.
 */
using UnityEngine;

using Playground;
using Playground.App;
using Playground.Extension;


namespace Playground.Extension
{
    public class LoginRecordFacebook : LoginRecord
    {
        public LoginRecordFacebook()
        {
            
        }
    }
}
