/*
 * Launch panel whose child buttons are named by number. Awake maps each button to Launch(name -
 * 1): values 0-11 fire a rocket through RocketLauncher with a random colour and a fixed explosion,
 * and 12-16 instantiate one of the newFireworks prefabs, which the next launch destroys. Start
 * schedules ShowAd 0.1 s after the panel starts.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayPanel : MonoBehaviour
{
    //first page
    public RectTransform rt;
    public Button[] fireWorkBtns;
    RocketLauncher rl;

    //second page
    public GameObject[] newFireworks;
    GameObject currentFirework;

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.A))
        {
        }
    }


    void Start()
    {
        Invoke("ShowAd", 0.1f);
    }

    void Awake()
    {
        // A RocketLauncher must exist in the scene; the Test methods call rl without checking it.
        rl = FindObjectOfType<RocketLauncher>();

        fireWorkBtns = GetComponentsInChildren<Button>();

        Debug.LogError("length : " + fireWorkBtns.Length);
        for (int i = 0; i < fireWorkBtns.Length; i++)
        {
            // Button names must parse as integers or int.Parse throws; a button named "3" calls
            // Launch(2), which runs Test2.
            int index = int.Parse(fireWorkBtns[i].gameObject.name);
            fireWorkBtns[i].onClick.AddListener(() =>
            {
                Debug.LogError("index ----: " + index);
                Launch(index - 1);
            });
        }
    }

    void Fireworks2(int index)
    {
        // Maps Launch values 12-16 to newFireworks[0] through [4], so the array needs five
        // prefabs.
        index -= 12;
        currentFirework = Instantiate(newFireworks[index]);
        // Instantiated with no parent, so localPosition is the world position: 160 units along z
        // and 8 down, tipped -90 about x.
        currentFirework.transform.localPosition = new Vector3(0, -8, 160);
        currentFirework.transform.localRotation = Quaternion.Euler(new Vector3(-90, 0, 0));
    }

    void Launch(int index)
    {
        // Only newFireworks instances are tracked here; rockets from RocketLauncher are left
        // alone.
        if (null != currentFirework)
            Destroy(currentFirework);

        // Values outside 0-16 only clear the current firework.
        switch (index)
        {
            case 0:
                Test0();
                break;
            case 1:
                Test1();
                break;
            case 2:
                Test2();
                break;
            case 3:
                Test3();
                break;
            case 4:
                Test4();
                break;
            case 5:
                Test5();
                break;
            case 6:
                Test6();
                break;
            case 7:
                Test7();
                break;
            case 8:
                Test8();
                break;
            case 9:
                Test9();
                break;
            case 10:
                Test10();
                break;
            case 11:
                Test11();
                break;
            case 12:
                Fireworks2(12);
                break;
            case 13:
                Fireworks2(13);
                break;
            case 14:
                Fireworks2(14);
                break;
            case 15:
                Fireworks2(15);
                break;
            case 16:
                Fireworks2(16);
                break;
        }
    }


    public void ShowAd()
    {
        if (UmSDK.AD)
        {
            // The first run only sets the "first show" flag; from the second run on an
            // interstitial shows on entry. The banner and the next interstitial load on every run
            // where AD is set.
            if (PlayerPrefs.GetInt("first show", 0) == 1)
            {
                GoogleMobileAd.ShowInterstitialAd();
            }
            else
            {
                PlayerPrefs.SetInt("first show", 1);
            }
            Debug.Log("show ad mmmmmmm");
            GoogleMobileAd.banner1 = GoogleMobileAd.CreateAdBanner(TextAnchor.LowerCenter, GADBannerSize.BANNER);
            Debug.Log("show ad banner mmmmmmm");
            GoogleMobileAd.LoadInterstitialAd();
        }

       
         Debug.Log("um sdk ad " + UmSDK.AD);
    }


    public void Test0()
    {
        // Random colour 0-5; the second argument n selects explosion prefab FX_fireWork_(n+1).
        rl.Launch(Random.Range(0, 6), 0);
    }

    public void Test1()
    {
        rl.Launch(Random.Range(0, 6), 1);
    }

    public void Test2()
    {
        rl.Launch(Random.Range(0, 6), 2);
    }

    public void Test3()
    {
        rl.Launch(Random.Range(0, 6), 3);
    }

    public void Test4()
    {
        rl.Launch(Random.Range(0, 6), 4);
    }

    public void Test5()
    {
        rl.Launch(Random.Range(0, 6), 5);
    }

    public void Test6()
    {
        rl.Launch(Random.Range(0, 6), 6);
    }

    public void Test7()
    {
        rl.Launch(Random.Range(0, 6), 7);
    }

    public void Test8()
    {
        rl.Launch(Random.Range(0, 6), 8);
    }

    public void Test9()
    {
        rl.Launch(Random.Range(0, 6), 9);
    }

    public void Test10()
    {
        rl.Launch(Random.Range(0, 6), 5);
    }

    public void Test11()
    {
        rl.Launch(Random.Range(0, 6), 0);
    }

    public void Test12()
    {
        rl.Launch(Random.Range(0, 6), 0);
    }
}
