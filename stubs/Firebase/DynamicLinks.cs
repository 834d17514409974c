// Stand-in for Firebase Dynamic Links (Firebase.DynamicLinks): the long link is built locally
// (https://<domain>/?link=<deep link>&apn=<package>&ibi=<bundle>), and a link the host passes in through
// Receive raises DynamicLinkReceived with the deep link, as the SDK does when the app is opened by one.
using System;
using System.Web;

namespace Firebase.DynamicLinks
{
    public static class DynamicLinks
    {
        public static event EventHandler<ReceivedDynamicLinkEventArgs> DynamicLinkReceived;

        // Host-facing: a long link gives its "link" parameter, any other URL is passed on as it is.
        public static void Receive(string url)
        {
            Uri uri = new Uri(url);
            string link = HttpUtility.ParseQueryString(uri.Query)["link"];
            if (link != null) uri = new Uri(link);
            if (DynamicLinkReceived != null)
                DynamicLinkReceived(null, new ReceivedDynamicLinkEventArgs { ReceivedDynamicLink = new ReceivedDynamicLink { Url = uri } });
        }
    }

    public class ReceivedDynamicLinkEventArgs : EventArgs
    {
        public ReceivedDynamicLink ReceivedDynamicLink { get; set; }
    }

    public class ReceivedDynamicLink
    {
        public Uri Url { get; set; }
    }

    public class AndroidParameters
    {
        internal readonly string packageName;

        public AndroidParameters(string packageName) { this.packageName = packageName; }
    }

    public class IOSParameters
    {
        internal readonly string bundleId;

        public IOSParameters(string bundleId) { this.bundleId = bundleId; }
    }

    public class DynamicLinkComponents
    {
        readonly Uri link;
        readonly string domain;

        public DynamicLinkComponents(Uri link, string dynamicLinkDomain)
        {
            this.link = link;
            domain = dynamicLinkDomain;
        }

        public AndroidParameters AndroidParameters { get; set; }

        public IOSParameters IOSParameters { get; set; }

        public Uri LongDynamicLink
        {
            get
            {
                string url = "https://" + domain + "/?link=" + Uri.EscapeDataString(link.ToString());
                if (AndroidParameters != null) url += "&apn=" + Uri.EscapeDataString(AndroidParameters.packageName);
                if (IOSParameters != null) url += "&ibi=" + Uri.EscapeDataString(IOSParameters.bundleId);
                return new Uri(url);
            }
        }
    }
}
