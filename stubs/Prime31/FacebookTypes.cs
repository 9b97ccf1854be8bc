// Stand-in for Prime31's Facebook plug-in types HTTPVerb, FacebookSessionDefaultAudience and FacebookBatchRequest.
namespace Prime31
{
    public enum HTTPVerb
    {
        GET,
        POST
    }

    public enum FacebookSessionDefaultAudience
    {
        OnlyMe,
        EVERYONE
    }

    public class FacebookBatchRequest
    {
        internal readonly string relativeUrl;
        internal readonly string method;

        public FacebookBatchRequest(string relativeUrl, string method)
        {
            this.relativeUrl = relativeUrl;
            this.method = method;
        }
    }
}
