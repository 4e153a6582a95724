// Stand-in for DeltaDNA's push notification helpers: there is no push service here, so registering fails.
using System;

namespace DeltaDNA
{
    public class Notifications
    {
        public event Action<string> OnDidRegisterForPushNotifications;
        public event Action<string> OnDidReceivePushNotification;
        public event Action<string> OnDidFailToRegisterForPushNotifications;
        public event Action<string> OnDidLaunchWithPushNotification;

        public bool Registered { get; private set; }

        /// <summary>
        /// Always fails; the real SDK requests a platform push token.
        /// </summary>
        protected void Register()
        {
            Registered = true;
            if (OnDidFailToRegisterForPushNotifications != null)
            {
                OnDidFailToRegisterForPushNotifications("no push service");
            }
        }

        public void UnregisterForPushNotifications()
        {
            Registered = false;
        }
    }

    public class IosNotifications : Notifications
    {
        public void RegisterForPushNotifications()
        {
            Register();
        }
    }

    public class AndroidNotifications : Notifications
    {
        public void RegisterForPushNotifications(bool secondary)
        {
            Register();
        }
    }
}
