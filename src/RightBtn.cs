/*
 * Drives the side menu. Start plays the first music clip, hides the "ad" button when UmSDK.AD is
 * off, and wires each child Button to BtnEvent by its GameObject name. BtnEvent toggles screen
 * recording, opens ads, feedback, the background panel, the rating page or the recorder profile,
 * cycles music and toggles snow. Recording state comes back through ShareREC callbacks that set
 * StartRec, which blinks recSprite while true.
 */
using UnityEngine;
using UnityEngine.UI;

public class RightBtn : MonoBehaviour {

    private const string BTN_SCREENSHOT = "screenshot";
    private const string BTN_FEEDBACK = "feedback";
    private const string BTN_AD = "ad";
    private const string BTN_MUSIC = "music";
    private const string BTN_BACKGROUND = "background";
    private const string BTN_SNOW = "snow";
    private const string BTN_RATE = "rate";
    private const string BTN_REC_PLAYER = "player";

    public Button[] btns;

    public Transform bgPanelRoot;
    public Transform snowRoot;

    public AudioClip[] bgm;
    public AudioSource audio_source;

    public Text sound_text;
    private int audio_index;

    public Image recSprite;

    bool startRec;

    /// <summary>
    /// Set only from the recorder callbacks. True blinks recSprite every 0.5 s; false cancels every
    /// Invoke on this component and hides the sprite.
    /// </summary>
    public bool StartRec
    {
        get { return startRec; }
        set { 
            if(value)
                InvokeRepeating("RecSpriteCtrl",0,0.5f);
            else
            {
                CancelInvoke();
                recSprite.enabled = false;
            }


                startRec = value;
            }
    }

	void Start () 
    {
        audio_index = 0;
        PlayBgm();

        btns = GetComponentsInChildren<Button>();

        int max = btns.Length;
        for (int i = 0; i < max; i++)
        {
            // Copied into a per-iteration local so each listener keeps its own name.
            string name = btns[i].gameObject.name;
            if (!UmSDK.AD )
            {
                if(name.Equals(BTN_AD))
                {
                    btns[i].gameObject.SetActive(false);
                }
            }
            btns[i].onClick.AddListener(() =>
            {
                BtnEvent(name);
            });
        }
	}

    public void BtnEvent(string name)
    {
        Debug.LogError(name + " btn press"); 
        switch (name)
        {
            case BTN_SCREENSHOT://recoard
                // A handler is registered just before each start or stop call, and StartRec flips
                // only when that callback arrives, so the button's next action depends on the
                // callback, not on the press.
                if (!StartRec)
                {
                    cn.sharerec.ShareREC.OnRecorderStartedHandler = new cn.sharerec.ShareREC.OnRecorderStarted(onStarted);
                    cn.sharerec.ShareREC.StartRecorder();
                }
                else
                {
                    cn.sharerec.ShareREC.OnRecorderStoppedHandler = new cn.sharerec.ShareREC.OnRecorderStopped(onStopped);
                    cn.sharerec.ShareREC.StopRecorder();  
                }
                break;
            case BTN_FEEDBACK:
                WapsAd.Instance.FeefBack();               
                break;
            case BTN_AD:
                // Range gives 0-9, so only 9 (one in ten) picks WapsAd. The banner is hidden in both
                // cases.
                if (UnityEngine.Random.Range(0, 10) > 8)
                {
                    WapsAd.Instance.ShowAd();
                }
                else
                {
                    GoogleMobileAd.StartInterstitialAd();
                }
                if (GoogleMobileAd.banner1 != null)
                {
                    GoogleMobileAd.banner1.Hide();
                }               
                break;
            case BTN_MUSIC:
                // Cycles clips and then mute: with three clips, presses show bgm 2, bgm 3 and
                // mute, then -1 becomes 0 and bgm 1 plays again.
                audio_index++;
                if (audio_index < bgm.Length)
                {
                    PlayBgm();
                }
                else if (audio_index == bgm.Length)
                {
                    audio_source.Stop();
                    sound_text.text = "mute";
                    audio_index = -1;
                }
                break;
            case BTN_BACKGROUND:
                bgPanelRoot.gameObject.SetActive(true);
                break;
            case BTN_SNOW:
                // Flips the snow root's own active flag.
                snowRoot.gameObject.SetActive(!snowRoot.gameObject.activeSelf);
                break;
            case BTN_RATE:
                Application.OpenURL("market://details?id=com.selvilin.fireworks");    
                break;
            case BTN_REC_PLAYER:
                cn.sharerec.ShareREC.OnReturnFromProfileHandler = new cn.sharerec.ShareREC.OnReturnFromProfile(OnReturned);
				cn.sharerec.ShareREC.ShowProfile();
                break;
        }
    }

    private void PlayBgm()
    {
        // The label is one-based, so index 0 shows "bgm 1".
        sound_text.text = "bgm " + (audio_index + 1);
        audio_source.clip = bgm[audio_index];
        audio_source.Play();
    }


    //接sharerec 相关事件--------------------
    private void onStarted()
    {
        StartRec = true;
    }

    private void onStopped()
    {
        StartRec = false;
        // After recording stops, sets the share text and opens the share screen; returning from it
        // only logs.
        cn.sharerec.ShareREC.SetText("#猴年绚丽烟花# 视频来自 放烟花Fireworks - SelviLinGame");
        cn.sharerec.ShareREC.OnReturnFromShareHandler = new cn.sharerec.ShareREC.OnReturnFromShare(OnReturned);
        cn.sharerec.ShareREC.ShowShare();
	}

	private void OnReturned()
	{
		Debug.Log("============== I am BACK!!!!");
	}

    private void RecSpriteCtrl()
    {
        recSprite.enabled = !recSprite.enabled;
    }

	private void recordFinishedHandler(System.Exception ex)
	{
		
	}
}
