/*
 * Shows or hides an Alarm object that marks a reward ad as available. The decision combines the
 * network state, whether a rewarded video is loaded, the stamina mode and the remaining reward
 * count. Start finds the RequestNetwork component on the object named "GameObject" and starts
 * Check, which re-runs the test every 30 seconds by starting itself again. CheckAlarm runs the
 * same test once on demand. Both call CheckNetwork and then read Global.bConnectNetwork right
 * after it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using GoogleMobileAds.Api;


public class ADButtonAlarm : MonoBehaviour
{
    RequestNetwork checkNetwork;
    public GameObject Alarm;


    void Start()
    {
        checkNetwork = GameObject.Find("GameObject").GetComponent<RequestNetwork>();
        StartCoroutine(Check());
    }


    IEnumerator Check()
    {
        checkNetwork.CheckNetwork();
        if(Global.bConnectNetwork)
        {
            if (Global.pTP_ADMOB.RewardVideoIsLoaded())
            {
                // With infinite stamina (timed or permanent), the alarm depends only on
                // GetRewardCap being above zero.
                if (Data.pData.IsInfStamina() || Data.pData.IsPermInfStamina())
                {
                    if (Data.GetRewardCap() > 0)
                    {
                        Alarm.SetActive(true);
                    }
                    else if (Data.GetRewardCap() <= 0)
                    {
                        Alarm.SetActive(false);
                    }
                }
                else if (!Data.pData.IsInfStamina() && !Data.pData.IsPermInfStamina())
                {
                    // Without infinite stamina the alarm is also lit when stamina is below
                    // staminaMax; for example, a cap of 0 with stamina 3 of 5 still shows it.
                    if (Data.GetRewardCap() > 0 || Data.pData.GetStamina() < Data.staminaMax)
                    {
                        Alarm.SetActive(true);
                    }
                    else if (Data.GetRewardCap() <= 0 && Data.pData.GetStamina() >= Data.staminaMax)
                    {
                        Alarm.SetActive(false);
                    }
                }
            }
            else
            {
                Alarm.SetActive(false);
                // With no video loaded, the alarm stays off and a new rewarded ad is requested, so
                // a later 30-second pass can find it loaded.
                Global.pTP_ADMOB.RequestRewardAD();
            }
        }
        else
        {
            Alarm.SetActive(false);
        }

        // Each pass waits 30 seconds and then starts a fresh Check, so the loop runs until the
        // object is deactivated or destroyed.
        yield return new WaitForSeconds(30);
        StartCoroutine(Check());
    }

    public void CheckAlarm()
    {
        checkNetwork.CheckNetwork();
        if (Global.bConnectNetwork)
        {
            if (Global.pTP_ADMOB.RewardVideoIsLoaded())
            {
                // Unlike Check, this ignores infinite-stamina mode: stamina below staminaMax still
                // lights the alarm even when no reward cap is left.
                if (Data.GetRewardCap() > 0 || Data.pData.GetStamina() < Data.staminaMax)
                {
                    Alarm.SetActive(true);
                }
                else if (Data.GetRewardCap() <= 0 && Data.pData.GetStamina() >= Data.staminaMax)
                {
                    Alarm.SetActive(false);
                }
            }
            else
            {
                Alarm.SetActive(false);
            }
        }
        else
        {
            Alarm.SetActive(false);
        }
    }
}
