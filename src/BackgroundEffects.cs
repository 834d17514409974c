/*
 * Animates a scene background and its music. Start caches the AudioSource in a static field, turns
 * the object's clone name into a type code, rolls weather and a random sun/moon angle, then picks
 * a starting clip. Each frame Update drifts a cloud, turns the sun/moon pivot while fading the sun
 * and moon glows by its angle, cycles the global light colour on one background, and fades to the
 * day or night clip when the angle changes half. The static isWeather flag, cleared in Awake,
 * holds off the glow and music swaps. LayerMove shifts environLayers by parallax once StartLayer
 * has filled its per-layer lists.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BackgroundEffects : MonoBehaviour
{
	/// <summary>
	/// Static, so it holds the AudioSource of whichever instance ran Start last, and the static
	/// BGMStatus acts on that one source.
	/// </summary>
	static public AudioSource backgroundBGM = null;
	public Transform sunmoon;
	public SpriteRenderer Sky;
	public SpriteRenderer Cloud_1;
	public SpriteRenderer Cloud_2;
	public SpriteRenderer Star;
	public SpriteRenderer Sun;
	public SpriteRenderer Moon;
	public Animator Whale;
	/// <summary>
	/// Cloud_1's starting local y and z, captured in CloudSunMoonSetting and reused when CloudMove
	/// wraps the cloud; they stay 0 for types that skip that setup.
	/// </summary>
	private float cloudHeight, cloudDepth;
	public ParticleSystem cloudParticle_1;
	/// <summary>
	/// Index 0 moves by the full camera offset in LayerMove, and index i moves by 1/(i+1) of it.
	/// </summary>
	public List<SpriteRenderer> environLayers = new List<SpriteRenderer>();

	public SpriteRenderer globalLight, moonLight, sunLight;
	public ParticleSystem starFall;

	public GameObject rain, snow;
    public AudioClip rainBGM;

    /// <summary>
    /// Shared by all instances; true while rain or snow is on, which makes BGM pick the weather
    /// clip and stops SunMoonMove and CheckSunMoon from changing glows or music.
    /// </summary>
    public static bool isWeather;
    public bool isRain, isSnow;
        
    private Color waterLight;
    /// <summary>
    /// Per-frame step of each channel in WaterLight, set in CheckChapter as the limit range times
    /// colorChangeRate; R, B and A run from the max field toward the min field, G the other way.
    /// </summary>
    private float delta_R, delta_G, delta_B,delta_A;
	public float maxWaterColor_R, maxWaterColor_G, maxWaterColor_B, maxWaterColor_A, 
            minWaterColor_R, minWaterColor_G, minWaterColor_B, minWaterColor_A,
            colorChangeRate, changeRate;
    /// <summary>
    /// Direction flags for WaterLight: true while the channel steps by +delta, false while it steps
    /// back.
    /// </summary>
    private bool colorR = true, colorG = true, colorB = true, colorA = true;

    public GameObject LevelCam;
    private Vector3 lastpos, Campos;
    private float cameraMove, x_bound, layerSpeed;
    private List<Vector3> LayerPos = new List<Vector3>();
    /// <summary>
    /// Parallel per-layer lists filled by StartLayer: LayerSpeed[i] is 1/(i+1) and Layer_x[i] holds
    /// that layer's latest computed x.
    /// </summary>
    private List<float> LayerSpeed = new List<float>();
    private List<float> Layer_x = new List<float>();

    /// <summary>
    /// Set by CheckChapter: 0 for the start background, 1 to 5 by the number in the Background or
    /// Tuto_Background name; an unmatched name leaves it 0.
    /// </summary>
    private int backType;
    /// <summary>
    /// Record which half last had its music swapped, so CheckSunMoon starts ChangeSound once per
    /// day/night change instead of every frame.
    /// </summary>
    private bool bDayChecked, bNightChecked;
    private bool bDay, bNight;
    private float prevPos;
	void Awake()
	{
		isWeather = false;
	}
	void Start()
	{
        // The source is cached before CheckChapter, since the Tuto_Background_3 case writes a clip
        // to it, and CheckChapter sets backType and isWeather before BGM reads them.
        backgroundBGM = GetComponent<AudioSource>();
		LevelCam = GameObject.Find("Main Camera");
		Campos = LevelCam.transform.position;
        CheckChapter();
		BGM();
	}

    private void BGM()
    {
		backgroundBGM.enabled = Global.isBGM;
        // With clear weather, types 1 to 3 get no clip here; CheckSunMoon starts ChangeSound on
        // the first Update because both checked flags begin false. Tuto_Background_3 keeps the
        // clip CheckChapter set.
        if (!isWeather)
        {
            switch (backType)
            {
                case 0:
                    backgroundBGM.clip = SoundManager.audioResource[3];
                    break;
                case 4:
                    backgroundBGM.clip = SoundManager.audioResource[8];
                    break;
                case 5:
                    backgroundBGM.clip = SoundManager.audioResource[10];
                    break;
            }
        }
        else
        {
            backgroundBGM.clip = SoundManager.audioResource[2];
        }
		if (Global.isBGM)
		{
			// The off-then-on toggle re-enables the source with its new clip, then TweenVolume
			// fades the volume to 1 over 5 seconds.
			backgroundBGM.enabled = false;
			backgroundBGM.enabled = true;
			TweenVolume.Begin(backgroundBGM.gameObject, 5.0f, 1.0f);
		}
	}

	/// <summary>
	/// Applies the music setting to the shared source at once: on re-enables it at full volume with
	/// no fade, off disables it and zeroes the volume.
	/// </summary>
	static public void BGMStatus()
	{
		backgroundBGM.enabled = Global.isBGM;
		if (Global.isBGM)
		{
			backgroundBGM.enabled = false;
			backgroundBGM.enabled = true;
			backgroundBGM.volume = 1;
		}
		else
		{
			backgroundBGM.volume = 0;
		}
	}

	private void CheckSunMoon()
	{
		// The | terms bind tighter than &&, so this reads as music on, no weather, and backType 1,
		// 2 or 3.
		if (Global.isBGM && !isWeather && backType == 1 | backType == 2 | backType == 3)
		{
			if (bDay && !bDayChecked)
			{
				bNightChecked = false;
				bDayChecked = true;
				StartCoroutine(ChangeSound());
			}
			else if (bNight&& !bNightChecked)
			{
				bNightChecked = true;
				bDayChecked = false;
				StartCoroutine(ChangeSound());
			}
		}
	}
	/// <summary>
	/// Fades to silence over 5 s, waits those 5 s, then picks the day clip (1, 4, 6) or night clip
	/// (3, 5, 7) for backType and fades back up; bDay and bNight are read after the wait, so the
	/// half current at that moment decides.
	/// </summary>
	IEnumerator ChangeSound()
	{
		TweenVolume.Begin(backgroundBGM.gameObject, 5.0f, 0);
		yield return new WaitForSeconds(5.0f);
		if (bDay)
		{
			switch (backType)
			{
				case 1:
					backgroundBGM.clip = SoundManager.audioResource[1];
					break;
				case 2:
					backgroundBGM.clip = SoundManager.audioResource[4];
					break;
				case 3:
					backgroundBGM.clip = SoundManager.audioResource[6];
					break;
			}
		}
		else if (bNight)
		{
			switch (backType)
			{
				case 1:
					backgroundBGM.clip = SoundManager.audioResource[3];
					break;
				case 2:
					backgroundBGM.clip = SoundManager.audioResource[5];
					break;
				case 3:
					backgroundBGM.clip = SoundManager.audioResource[7];
					break;
			}
		}
		backgroundBGM.enabled = Global.isBGM;
		if (Global.isBGM)
		{
			TweenVolume.Begin(backgroundBGM.gameObject, 5.0f, 1.0f);
		}
	}
    public void Weather()
    {
        // isWeather mirrors whether rain or snow is set; when it is, the star, sun and moon are
        // dimmed, both glows made transparent and star fall emission stopped.
        if (isSnow | isRain)
        {
            isWeather = true;
        }
        else if(!isSnow && !isRain)
        {
            isWeather = false;
        }

        if (isWeather)
        {
            Star.color = new Color(1f, 1f, 1f, 0.5f);
            Star.gameObject.GetComponent<ParticleSystem>().startColor = new Color(1f, 1f, 1f, 0.5f);
            Sun.color = new Color(0.7f, 0.7f, 0.7f, 1f);
            Moon.color = new Color(0.7f, 0.7f, 0.7f, 1f);
            sunLight.color = new Color(1f, 1f, 1f, 0);
            moonLight.color = new Color(1f, 1f, 1f, 0);
            starFall.enableEmission = false;
        }
    }

    private void CloudSunMoonSetting()
    {
        if (Cloud_1 != null)
        {
            cloudHeight = Cloud_1.transform.localPosition.y;
            cloudDepth = Cloud_1.transform.localPosition.z;
        }
        if (sunmoon !=null)
        {
            float angle = sunmoon.transform.eulerAngles.z;
            // The current angle is discarded for a random whole number from 0 to 359, as the int
            // overload of Random.Range excludes its upper bound.
            angle = Random.Range(0, 360);
            sunmoon.eulerAngles = new Vector3(0, 0, angle);
            // Above 180 counts as day and 1 to 180 as night, the same split SunMoonMove uses; an
            // angle of 0 matches neither, so both flags keep their earlier values.
            if (sunmoon.transform.eulerAngles.z <= 360)
            {
                if (sunmoon.transform.eulerAngles.z > 180)
                {
                    bDay = true;
                    bNight = false;
                }
            }
            if (sunmoon.transform.eulerAngles.z <= 180)
            {
                if (sunmoon.transform.eulerAngles.z > 0)
                {
                    bDay = false;
                    bNight = true;
                }
            }
        }
    }

    private void WeatherSetting()
    {
		if(backType==1 | backType==2)
		{
			// Random.Range(0, 5) yields 0 to 4, so rain comes on with a 1 in 5 chance; isSnow is
			// not changed here and keeps its Inspector value.
			int ran= Random.Range(0, 5);
			if (ran==1)
			{
				isRain = true;
			}
			else
			{
				isRain = false;
			}
			Weather();
			snow.SetActive(isSnow);
			rain.SetActive(isRain);
		}

	}

    private void WaterLight()
    {

		// Runs only on the Background_4 clone, whose deltas CheckChapter prepared. Each channel
		// ping-pongs between its two limits by one delta per frame, not scaled by time, clamping
		// and flipping its flag at each end. With minWaterColor_R 0.8, maxWaterColor_R 0.4 and
		// colorChangeRate 0.01, delta_R is 0.004 and red takes 100 frames each way.
		if (this.gameObject.name=="Background_4(Clone)")
		{
			if (waterLight.r <= minWaterColor_R && colorR ==true)
			{
				waterLight.r += delta_R;
			}
			else if (waterLight.r >= minWaterColor_R)
			{
				waterLight.r = minWaterColor_R;
				colorR = false;
			}

			if (colorR == false)
			{
				waterLight.r -= delta_R;
				if (waterLight.r <= maxWaterColor_R)
				{
					waterLight.r = maxWaterColor_R;
					colorR = true;
				}
			}

			// Green uses the opposite pair, climbing to maxWaterColor_G and falling to
			// minWaterColor_G, matching the sign of delta_G.
			if (waterLight.g <= maxWaterColor_G && colorG == true)
			{
				waterLight.g += delta_G;
			}
			else if (waterLight.g >= maxWaterColor_G)
			{
				waterLight.g = maxWaterColor_G;
				colorG = false;
			}

			if (colorG == false)
			{
				waterLight.g -= delta_G;
				if (waterLight.g <= minWaterColor_G)
				{
					waterLight.g = minWaterColor_G;
					colorG = true;
				}
			}

			if (waterLight.b <= minWaterColor_B && colorB == true)
			{
				waterLight.b += delta_B;
			}
			else if (waterLight.b >= minWaterColor_B)
			{
				waterLight.b = minWaterColor_B;
				colorB = false;
			}

			if (colorB == false)
			{
				waterLight.b -= delta_B;
				if (waterLight.b <= maxWaterColor_B)
				{
					waterLight.b = maxWaterColor_B;
					colorB = true;
				}
			}

			if (waterLight.a <= minWaterColor_A && colorA == true)
			{
				waterLight.a += delta_A;
			}
			else if (waterLight.a >= minWaterColor_A)
			{
				waterLight.a = minWaterColor_A;
				colorA = false;
			}

			if (colorA == false)
			{
				waterLight.a -= delta_A;
				if (waterLight.a <= maxWaterColor_A)
				{
					waterLight.a = maxWaterColor_A;
					colorA = true;
				}
			}
			globalLight.color = new Color(waterLight.r, waterLight.g, waterLight.b, waterLight.a);
		}
        
    }

    private void WhaleSetting()
    {
        // Random.Range(0, 7) picks a Swim value from 0 to 6; one second later WhaleAnimation
        // overwrites it with 999.
        Whale.SetInteger("Swim", Random.Range(0, 7));
        StartCoroutine(WhaleAnimation());
    }

    IEnumerator WhaleAnimation()
    {
        yield return new WaitForSeconds(1.0f);
        Whale.SetInteger("Swim", 999);
    }

    private void CheckChapter()
    {        
        // The instantiated object's name picks the type and its setup steps; only types 1 and 2
        // roll weather, and they do so before CloudSunMoonSetting.
        switch (this.gameObject.name)
        {
			case "StartBackground(Clone)":
				backType = 0;
				CloudSunMoonSetting();
				break;
			case "Background(Clone)":
                backType = 1;
                WeatherSetting();
                CloudSunMoonSetting();
                break;
            case "Background_2(Clone)":
                backType = 2;
				WeatherSetting();
				CloudSunMoonSetting();
                break;
            case "Background_3(Clone)":
                backType = 3;
                CloudSunMoonSetting();
                break;
            case "Background_4(Clone)":
                backType = 4;
                this.WhaleSetting();
                // waterLight starts from the light's current colour, so WaterLight steps from
                // there toward the first limit.
                waterLight = globalLight.color;
                delta_R = (minWaterColor_R - maxWaterColor_R) * colorChangeRate;
                delta_G = (maxWaterColor_G - minWaterColor_G) * colorChangeRate;
                delta_B = (minWaterColor_B - maxWaterColor_B) * colorChangeRate;
                delta_A = (minWaterColor_A - maxWaterColor_A) * colorChangeRate;
                break;
            case "Background_5(Clone)":
                backType = 5;
				break;
			case "Tuto_Background_1(Clone)":
				backType = 1;
				WeatherSetting();
				CloudSunMoonSetting();
				break;
			case "Tuto_Background_2(Clone)":
				backType = 2;
				WeatherSetting();
				CloudSunMoonSetting();
				break;
			case "Tuto_Background_3(Clone)":
				backType = 3;
				backgroundBGM.clip = SoundManager.audioResource[6];
				break;
			case "Tuto_Background_4(Clone)":
				backType = 4;
				break;
			case "Tuto_Background_5(Clone)":
				backType = 5;
				break;
		}
    }
    private void CloudMove()
    {
        if (Cloud_1 != null)
        {
            // Moves along its own x axis at 0.5 units per second; from x 0 it reaches -12.8 after
            // 25.6 s and jumps back to x 0 at its captured height and depth.
            Cloud_1.transform.Translate(-0.5f * Time.deltaTime, 0f, 0f); 
            if (Cloud_1.transform.localPosition.x <= -12.8f)
            {
                Cloud_1.transform.localPosition = new Vector3(0, cloudHeight, cloudDepth);
            }

        }
    }
    private void SunMoonMove()
    {
        if (sunmoon!=null)
        {
            // Turns by changeRate × 10000 degrees per second with decreasing z; eulerAngles.z
            // reads back in 0 to 360, and the day/night split below uses that value.
            sunmoon.transform.Rotate(0, 0, -changeRate * 10000 * Time.deltaTime);

            // In weather none of this runs, so bDay and bNight keep their CloudSunMoonSetting
            // values and the glows stay as Weather left them.
            if (!isWeather)
            {
                if (sunmoon.transform.eulerAngles.z <= 360)
                {
                    if (sunmoon.transform.eulerAngles.z > 180)
                    {
                        bDay = true;
                        bNight = false;

                        // Glows change by 0.1 alpha per second: the moon glow falls to 0 and its
                        // object is deactivated, while the sun glow is reactivated and rises to a
                        // cap of 0.3, three seconds from 0.
                        Color moonColor = moonLight.color;
                        Color sunColor = sunLight.color;
                        if (moonColor.a > 0.0f)
                        {
                            moonColor.a -= 1.0f / 10.0f * Time.deltaTime;
                            moonLight.color = moonColor;
                            if (moonColor.a <= 0.0f)
                            {
                                moonColor.a = 0.0f;
                                moonLight.color = moonColor;
                                moonLight.gameObject.SetActive(false);
                            }
                        }
                        if (sunColor.a >= 0.0f)
                        {
                            sunLight.gameObject.SetActive(true);
                            sunColor.a += 1.0f / 10.0f * Time.deltaTime;
                            sunLight.color = sunColor;
                            if (sunColor.a > 0.3f)
                            {
                                sunColor.a = 0.3f;
                                sunLight.color = sunColor;
                            }
                        }

                    }
                }
                if (sunmoon.transform.eulerAngles.z <= 180)
                {
                    if (sunmoon.transform.eulerAngles.z > 0)
                    {
                        bDay = false;
                        bNight = true;

                        // Mirror of the day branch, with the moon glow rising to 0.3 and the sun
                        // glow fading out.
                        Color moonColor = moonLight.color;
                        Color sunColor = sunLight.color;
                        if (moonColor.a >= 0.0f)
                        {
                            moonLight.gameObject.SetActive(true);
                            moonColor.a += 1.0f / 10.0f * Time.deltaTime;
                            moonLight.color = moonColor;

                            if (moonColor.a > 0.3f)
                            {
                                moonColor.a = 0.3f;
                                moonLight.color = moonColor;
                            }
                        }
                        if (sunColor.a > 0.0f)
                        {
                            sunColor.a -= 1.0f / 10.0f * Time.deltaTime;
                            sunLight.color = sunColor;
                            if (sunColor.a <= 0.0f)
                            {
                                sunColor.a = 0.0f;
                                sunLight.color = sunColor;
                                sunLight.gameObject.SetActive(false);
                            }
                        }
                    }
                }
            }
        }
        
    }
    private void Update()
    {
        // SunMoonMove updates bDay and bNight before CheckSunMoon reads them in the same frame.
        this.CloudMove();
        this.SunMoonMove();
        this.WaterLight();
        this.CheckSunMoon();
    }

    public void LayerMove()
    {
        // Parallax applies only with the camera at x 18 or beyond, the origin StartLayer assumes;
        // StartLayer must have run so Layer_x and LayerSpeed have an entry per layer.
        if (LevelCam.transform.position.x >= 18)
        {
            prevPos = Campos.x;
            Campos = LevelCam.transform.position;
            cameraMove = Campos.x - prevPos;
            if (prevPos != Campos.x)
            {
                for (int i = 0; i < environLayers.Count; ++i)
                {
                    // Both branches compute x − cameraMove × LayerSpeed[i]: a camera move of +2
                    // shifts layer 0 by −2, layer 1 by −1 and layer 2 by about −0.67.
                    if (prevPos > Campos.x)
                    {
                        Layer_x[i] = environLayers[i].transform.position.x - cameraMove * LayerSpeed[i];
                        environLayers[i].transform.position = new Vector3(Layer_x[i], environLayers[i].transform.position.y, environLayers[i].transform.position.z);
                    }
                    else
                    {
                        Layer_x[i] = environLayers[i].transform.position.x + cameraMove * -LayerSpeed[i];
                        environLayers[i].transform.position = new Vector3(Layer_x[i], environLayers[i].transform.position.y, environLayers[i].transform.position.z);
                    }
                }
            }
        }
    }

    public void StartLayer()
    {
        // Treats x 18 as the previous camera position, so each layer is offset once as if the
        // camera had moved from 18 to the x cached in Start; with Campos.x 30, layer 0 shifts by
        // −12 and layer 1 by −6.
        prevPos = 18;
        cameraMove = Campos.x - prevPos;
        for (int i = 0; i < environLayers.Count; ++i)
        {
            Layer_x.Add(environLayers[i].transform.position.x);
            layerSpeed = 1 / (float)(i + 1);
            LayerSpeed.Add(layerSpeed);
            Layer_x[i] = environLayers[i].transform.position.x + cameraMove * -LayerSpeed[i];
            environLayers[i].transform.position = new Vector3(Layer_x[i], environLayers[i].transform.position.y, environLayers[i].transform.position.z);
        }
    }
}
