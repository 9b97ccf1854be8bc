// Stand-in for Prime31's FacebookManager: the Facebook plug-in's events, fired as the plug-in fires them.
using System;

namespace Prime31
{
    public static class FacebookManager
    {
        public static event Action preLoginSucceededEvent;
        public static event Action sessionOpenedEvent;
        public static event Action<P31Error> loginFailedEvent;
        public static event Action reauthorizationSucceededEvent;
        public static event Action<P31Error> reauthorizationFailedEvent;
        public static event Action<string> dialogCompletedWithUrlEvent;
        public static event Action<P31Error> dialogFailedEvent;

        internal static void OnPreLoginSucceeded() { if (preLoginSucceededEvent != null) preLoginSucceededEvent(); }
        internal static void OnSessionOpened() { if (sessionOpenedEvent != null) sessionOpenedEvent(); }
        internal static void OnLoginFailed(P31Error error) { if (loginFailedEvent != null) loginFailedEvent(error); }
        internal static void OnReauthorizationSucceeded() { if (reauthorizationSucceededEvent != null) reauthorizationSucceededEvent(); }
        internal static void OnReauthorizationFailed(P31Error error) { if (reauthorizationFailedEvent != null) reauthorizationFailedEvent(error); }
        internal static void OnDialogCompletedWithUrl(string url) { if (dialogCompletedWithUrlEvent != null) dialogCompletedWithUrlEvent(url); }
        internal static void OnDialogFailed(P31Error error) { if (dialogFailedEvent != null) dialogFailedEvent(error); }
    }
}
