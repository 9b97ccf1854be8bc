// Stand-in for Prime31's FacebookManager: the Facebook plug-in's events, fired as the plug-in fires them.
using System;
using System.Collections.Generic;
using System.Linq;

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

        internal static void OnPreLoginSucceeded() { foreach (Action a in Live(preLoginSucceededEvent)) a(); }
        internal static void OnSessionOpened() { foreach (Action a in Live(sessionOpenedEvent)) a(); }
        internal static void OnLoginFailed(P31Error error) { foreach (Action<P31Error> a in Live(loginFailedEvent)) a(error); }
        internal static void OnReauthorizationSucceeded() { foreach (Action a in Live(reauthorizationSucceededEvent)) a(); }
        internal static void OnReauthorizationFailed(P31Error error) { foreach (Action<P31Error> a in Live(reauthorizationFailedEvent)) a(error); }
        internal static void OnDialogCompletedWithUrl(string url) { foreach (Action<string> a in Live(dialogCompletedWithUrlEvent)) a(url); }
        internal static void OnDialogFailed(P31Error error) { foreach (Action<P31Error> a in Live(dialogFailedEvent)) a(error); }

        // The handlers to call: those of destroyed objects (a scene that is gone) are skipped.
        private static IEnumerable<Delegate> Live(Delegate handlers)
        {
            return handlers == null ? Enumerable.Empty<Delegate>()
                : handlers.GetInvocationList().Where(d => !(d.Target is UnityEngine.Object o) || o != null);
        }
    }
}
