using UnityEngine;
using GoogleMobileAds.Api;
using Heyzap;

public class ThirdParty_ADMob : MonoBehaviour
{
    public static int adtype;
    public bool bTestMode = false;
    private HZBannerShowOptions showOptions;

    // Banner \
    const string sIDValue_AdmobBanner_Android = "YOUR_ADMOB_BANNER_ANDROID_AD_UNIT_ID";
    const string sIDValue_AdmobBanner_iOS = "YOUR_ADMOB_BANNER_IOS_AD_UNIT_ID";

    // Ad \
    BannerView BannerView_AdMob;

    public void Start()
    {
        InitMediation();
    }

    public void InitMediation()
    {
        HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID", HeyzapAds.FLAG_NO_OPTIONS);

        setFrontAdListener();
        setRewardAdListener();

        RequestBanner();
        HideBanner();

    }

    private void setRewardAdListener()
    {
        HZIncentivizedAd.AdDisplayListener listener = delegate (string adState, string adTag)
        {
            //show Ad 실패 했을 때,
            if (adState.Equals("failed"))
            {
                GameObject.Find("PopupManager").GetComponent<PopupManager>().PreventTouch.SetActive(false);
            }
            
            //Ad 로드 성공,
            if (adState.Equals("available"))
            {

            }

            //광고 보고 리워드 획득.
            if (adState.Equals("incentivized_result_complete"))
            {
                Global.HandleReward(adtype);
            }
            //광고 보다 멈춤.
            if(adState.Equals("incentivized_result_incomplete"))
            {
                GameObject.Find("PopupManager").GetComponent<PopupManager>().PreventTouch.SetActive(false);
            }
            Debug.Log(adState + " : " + adTag);
        };
        HZIncentivizedAd.SetDisplayListener(listener);
    }

    private void setFrontAdListener()
    {
        HZInterstitialAd.AdDisplayListener listener = delegate (string adState, string adTag)
        {
            if (adState.Equals("show"))
            {
            }
            if (adState.Equals("hide"))
            {
            }
            if (adState.Equals("click"))
            {
            }
            if (adState.Equals("failed"))
            {
            }
            if (adState.Equals("available"))
            {
            }
            if (adState.Equals("fetch_failed"))
            {
            }
            if (adState.Equals("audio_starting"))
            {
            }
            if (adState.Equals("audio_finished"))
            {
            }
            Debug.Log(adState + " : " + adTag);
        };
        HZInterstitialAd.SetDisplayListener(listener);
    }
    private AdRequest CreateAdRequest()
    {
        if (bTestMode)
        {
            return new AdRequest.Builder().AddTestDevice("SIMULATOR").AddTestDevice("33D24CB3D98B4890").AddTestDevice("3D1EA6837ADAC1C4").AddTestDevice("33FFDE3E9D0F693D").AddTestDevice("34A3D483AAE8662F").AddTestDevice("34024B9F9A9480CF").Build();
        }
        else
        {
            return new AdRequest.Builder().Build();
        }
    }

    public void RequestBanner()
    {
#if UNITY_EDITOR
        string adUnitId = "unused";
#elif UNITY_ANDROID
        string adUnitId = sIDValue_AdmobBanner_Android;
#elif UNITY_IPHONE
		string adUnitId = sIDValue_AdmobBanner_iOS;
#else
        string adUnitId = "unexpected_platform"; 
#endif

        float fRatio = Screen.width / 1280.0f;

        float fBannerHeight = 80.0f * fRatio;
        // Screen.dpi is 0 when unknown; the baseline 160 then keeps the height as it is.
        float fRealBannerHeight = fBannerHeight * 160 / (Screen.dpi > 0 ? Screen.dpi : 160);


        BannerView_AdMob = new BannerView(adUnitId, new AdSize((int)(fRealBannerHeight * 6.4f), (int)fRealBannerHeight), AdPosition.Bottom);

        // Called when an ad request has successfully loaded.
        BannerView_AdMob.OnAdLoaded += HandleAdLoaded;
        // Called when an ad request failed to load.
        BannerView_AdMob.OnAdFailedToLoad += HandleAdFailedToLoad;
        // Called when an ad is clicked.
        BannerView_AdMob.OnAdOpening += HandleAdOpened;
        // Called when the user returned from the app after an ad click.
        BannerView_AdMob.OnAdClosed += HandleAdClosed;
        // Called when the ad click caused the user to leave the application.
        BannerView_AdMob.OnAdLeavingApplication += HandleAdLeftApplication;

        // Load the banner with the request.
        BannerView_AdMob.LoadAd(CreateAdRequest());
    }

    #region Banner callback handlers

    public void HandleAdLoaded(object sender, System.EventArgs args)
    {
        print("HandleAdLoaded event received");
    }

    public void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        print("HandleFailedToReceiveAd event received with message: " + args.Message);
    }

    public void HandleAdOpened(object sender, System.EventArgs args)
    {
        print("HandleAdOpened event received");
    }

    public void HandleAdClosed(object sender, System.EventArgs args)
    {
        print("HandleAdClosed event received");
    }

    public void HandleAdLeftApplication(object sender, System.EventArgs args)
    {
        print("HandleAdLeftApplication event received");
    }

    #endregion

    public void RequestFrontAD()
    {
        HZInterstitialAd.Fetch();

    }

    public void RequestRewardAD()
    {
        HZIncentivizedAd.Fetch();
    }

    public bool RewardVideoIsLoaded()
    {
        return HZIncentivizedAd.IsAvailable();
    }

    public void RewardVideoShow(int type)
    {
        GameObject.Find("GameObject").GetComponent<RequestNetwork>().CheckNetwork();

        if (Global.bConnectNetwork)
        {
            if (RewardVideoIsLoaded())
            {
                adtype = type;
                if (RewardVideoIsLoaded())
                {
                    Global.bViewAD = true;
                    GameObject.Find("PopupManager").GetComponent<PopupManager>().PreventTouchStart();
                    HZIncentivizedAd.Show();
                }
            }
            else
            {
                GameObject.Find("PopupManager").GetComponent<PopupManager>().ADNotLoaded();
            }
        }
        else
        {
            GameObject.Find("PopupManager").GetComponent<PopupManager>().DisconnectNetwork();
        }
    }


    public void ShowIntervalAD()
    {
        if (!Data.pData.PurchasedGame())
        {
            // 전면 광고 출력한 이후 경과 시간.
            long diffTime = System.DateTime.Now.Ticks - Global.nLastShowAD;

            // 쌓인 어택 횟수가, 광고 표시할 횟수보다 많거나 디비 시간보다 경과시간이 오래됬을 때,
            if (Global.nShowADStack >= Global.nShowAD || diffTime >= Global.nIntervalShowAD)
            {
                // 현재 광고 캐패시티가 최고치에 도달했고, 최소시간이 도달하지 않았을 때
                if (Global.nShowADCount == Global.nShowCapacity && diffTime < Global.nIntervalShowAD)
                {
                    // 광고 노출 pass, 만회될 때까지 기다리기.
                }
                else
                {
                    // 최소 간격 시간을 충족한 경우, Full Capacity에 디어하지 않았다면, 이전 Capacity를 초기화 시킨다.
                    if (diffTime >= Global.nIntervalShowAD)
                    {
                        Global.nShowADCount = 0;
                        ShowFrontAd();
                        Global.nLastShowAD = System.DateTime.Now.Ticks;
                    }
                    else
                    {
                        // 광고 출력 및 설정갑.
                        ShowFrontAd();
                        Global.nLastShowAD = System.DateTime.Now.Ticks;
                    }
                }
            }
            else
            {
                Global.nShowADStack++;
            }
        }
    }

    public void ShowFrontAd()
    {
        

        if ((Global.LevelType == 0 && Global.selectedChapter == 1 && Global.selectedLevel < 7 || PopupManager.bViewStaminaAD))
        {
            PopupManager.bViewStaminaAD = false;
        }
        else
        {
            if (HZInterstitialAd.IsAvailable())
            {
                Global.bViewAD = true;

                Global.nShowAD = Random.Range(2, 7);    // 2~6
                Global.nShowADStack = 0;
                Global.nShowADCount++;

                HZInterstitialAd.Show();
            }
        }
    }

    public void IngameBanner()
    {
        Global.bInGameBanner = true;
        Global.isShowBanner = false;

        BannerView_AdMob.Show();
    }

    public void ShowBanner()
    {
        Global.isShowBanner = true;
        Global.bInGameBanner = false;

        BannerView_AdMob.Show();
    }

    public void HideBanner()
    {
        Global.isShowBanner = false;

        BannerView_AdMob.Hide();
    }
}
