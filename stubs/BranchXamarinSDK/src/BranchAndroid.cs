// Stand-in for BranchXamarinSDK's BranchAndroid: starts the session for the activity's launch intent.
// The link the app was opened with (the intent's data) is read on this device instead of on Branch's
// servers: its query values become the custom metadata handed to InitSessionComplete. A launch without
// a link completes with no metadata; a link that is not an absolute URI ends in SessionRequestError.
using System;
using System.Web;
using Android.App;

namespace BranchXamarinSDK
{
    public static class BranchAndroid
    {
        public static void Init(Activity activity, string branchKey, IBranchBUOSessionInterface callback)
        {
            var buo = new BranchUniversalObject();
            string link = activity.Intent?.Data?.ToString();
            if (link != null)
            {
                if (!Uri.TryCreate(link, UriKind.Absolute, out Uri uri))
                {
                    callback.SessionRequestError(new BranchError());
                    return;
                }

                var query = HttpUtility.ParseQueryString(uri.Query);
                foreach (string key in query.AllKeys)
                {
                    if (key != null)
                    {
                        buo.metadata.GetCustomMetadata()[key] = query[key];
                    }
                }
            }

            callback.InitSessionComplete(buo, new BranchLinkProperties());
        }
    }
}
