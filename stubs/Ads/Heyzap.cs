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

    public class HZIncentivizedAd : MonoBehaviour
    {
        public delegate void AdDisplayListener(string state, string tag);

        static AdDisplayListener listener;
        static bool available;

        public static void SetDisplayListener(AdDisplayListener l) { listener = l; }

        public static void Fetch()
        {
            available = HeyzapAds.Online();
            HeyzapAds.Report((s, t) => listener?.Invoke(s, t), available ? "available" : "fetch_failed");
        }

        public static bool IsAvailable() { return available; }

        public static void Show()
        {
            if (!available)
            {
                HeyzapAds.Report((s, t) => listener?.Invoke(s, t), "failed");
                return;
            }
            available = false;
            HeyzapAds.Report((s, t) => listener?.Invoke(s, t), "show", "incentivized_result_complete", "hide");
        }
    }

    public class HZInterstitialAd : MonoBehaviour
    {
        public delegate void AdDisplayListener(string state, string tag);

        static AdDisplayListener listener;
        static bool available;

        public static void SetDisplayListener(AdDisplayListener l) { listener = l; }

        public static void Fetch()
        {
            available = HeyzapAds.Online();
            HeyzapAds.Report((s, t) => listener?.Invoke(s, t), available ? "available" : "fetch_failed");
        }

        public static bool IsAvailable() { return available; }

        public static void Show()
        {
            if (!available)
            {
                HeyzapAds.Report((s, t) => listener?.Invoke(s, t), "failed");
                return;
            }
            available = false;
            HeyzapAds.Report((s, t) => listener?.Invoke(s, t), "show", "hide");
        }
    }
}
