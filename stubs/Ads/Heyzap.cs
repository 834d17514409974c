// Stand-in for the Heyzap ads SDK: Fetch makes an ad available (not when offline); Show plays it, and once
// the calling code has returned (in the frame loop) the display listener hears "show", then for a rewarded video
// "incentivized_result_complete", then "hide".
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace Heyzap
{
    public class HeyzapAds : MonoBehaviour
    {
        public const int FLAG_NO_OPTIONS = 0;

        public static void Start(string publisher_id, int options) { }

        // Reports the states to the listener during a frame, after the calling code has returned.
        internal static void Report(System.Action<string, string> listener, params string[] states)
        {
            Task.Factory.StartNew(() =>
            {
                foreach (string state in states)
                    if (listener != null) listener(state, "");
            }, CancellationToken.None, TaskCreationOptions.None, Engine.Scheduler);
        }

        internal static bool Online()
        {
            return Application.internetReachability != NetworkReachability.NotReachable;
        }
    }

    public class HZShowOptions
    {
    }

    public class HZBannerShowOptions : HZShowOptions
    {
    }

    // One kind of ad: fetched (available unless offline), then shown through the kind's display listener.
    class HZAd
    {
        public System.Action<string, string> listener;
        public bool available;

        public void Fetch()
        {
            available = HeyzapAds.Online();
            HeyzapAds.Report(listener, available ? "available" : "fetch_failed");
        }

        public void Show(params string[] states)
        {
            if (!available)
            {
                HeyzapAds.Report(listener, "failed");
                return;
            }
            available = false;
            HeyzapAds.Report(listener, states);
        }
    }

    public class HZIncentivizedAd : MonoBehaviour
    {
        public delegate void AdDisplayListener(string state, string tag);

        static readonly HZAd ad = new HZAd();

        public static void SetDisplayListener(AdDisplayListener l) { ad.listener = (s, t) => l(s, t); }
        public static void Fetch() { ad.Fetch(); }
        public static bool IsAvailable() { return ad.available; }
        public static void Show() { ad.Show("show", "incentivized_result_complete", "hide"); }
    }

    public class HZInterstitialAd : MonoBehaviour
    {
        public delegate void AdDisplayListener(string state, string tag);

        static readonly HZAd ad = new HZAd();

        public static void SetDisplayListener(AdDisplayListener l) { ad.listener = (s, t) => l(s, t); }
        public static void Fetch() { ad.Fetch(); }
        public static bool IsAvailable() { return ad.available; }
        public static void Show() { ad.Show("show", "hide"); }
    }
}
