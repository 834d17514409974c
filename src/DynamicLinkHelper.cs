/*
 * Opens and makes share links for levels: Start subscribes OnDynamicLink to incoming Firebase
 * Dynamic Links, and MakeDynamicLink wraps a map-id deep link for iOS and Android.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

using Firebase.DynamicLinks;

public class DynamicLinkHelper : MonoBehaviour
{
    /// <summary>
    /// Start
    /// </summary>
    void Start()
    {
        DynamicLinks.DynamicLinkReceived += OnDynamicLink;

    }

    /// <summary>
    /// Callback that fires when the app opens via a Dynamic Link.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="args">The EventArgs object.</param>
    void OnDynamicLink(object sender, EventArgs args)
    {
        var dynamicLinkEventArgs = args as ReceivedDynamicLinkEventArgs;
        Debug.LogFormat("Received dynamic link {0}", dynamicLinkEventArgs.ReceivedDynamicLink.Url.OriginalString);

        string query = dynamicLinkEventArgs.ReceivedDynamicLink.Url.Query;

        // Strips the literal "?id=" from the query, so "?id=abc" gives "abc".
        string mapid = query.Replace("?id=", string.Empty);
        Global.mapid = mapid;
        Global.bDynamic = true;
        // PreLoad checks bDynamic when it finishes; elsewhere the link is opened now.
        if (SceneManager.GetActiveScene().name != "PreLoad")
            StartPreLoad.FinishedLoading();

    }

    public static Uri MakeDynamicLink(string mapid)
    {
         string link = "https://links.example/map?id="+mapid;
        var components = new DynamicLinkComponents(new Uri(link), "YOUR_DYNAMIC_LINK_DOMAIN.app.goo.gl")
        {
            IOSParameters = new IOSParameters("YOUR_BUNDLE_ID"),
            AndroidParameters = new AndroidParameters("YOUR_BUNDLE_ID")
        };
        // Returns the long form, which is built locally without a network call.
        return components.LongDynamicLink;
    }
}
