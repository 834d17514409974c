// Stand-in for Unity's WWW and WWWForm (UnityEngine): a form post goes in process to the game server
// stand-in (GameServerStandIn); offline, or with no reply, it ends with an error and empty text.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class WWWForm
    {
        public readonly Dictionary<string, string> fields = new Dictionary<string, string>();

        public void AddField(string fieldName, string value) { fields[fieldName] = value; }
    }

    public class WWW : IDisposable
    {
        public string text { get; } = "";
        public string error { get; }
        public bool isDone => true;

        public WWW(string url, WWWForm form)
        {
            string reply = Application.internetReachability == NetworkReachability.NotReachable
                ? null : GameServerStandIn.Post(url, form.fields);
            if (reply == null) error = "Cannot resolve destination host";
            else text = reply;
        }

        public static string EscapeURL(string s) { return System.Net.WebUtility.UrlEncode(s); }

        public void Dispose() { }
    }
}
