// Stand-in for Prime31's P31Error: an error the plug-in reports, with its details in userInfo.
using System.Collections.Generic;

namespace Prime31
{
    public class P31Error
    {
        internal string message;
        public Dictionary<string, object> userInfo;

        internal P31Error(string message, Dictionary<string, object> userInfo)
        {
            this.message = message;
            this.userInfo = userInfo;
        }

        public override string ToString()
        {
            return message;
        }
    }
}
