/*
 * Switches between hand and auto launching. In hand mode a click starts AutoRocket every 0.5 s and
 * Hide turns the scroll rect and right button edge-on. In auto mode a click cancels the repeat and
 * Show turns them back. The mode field, written by the coroutines, records which way the next
 * click goes.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class BottomBtn : MonoBehaviour
{
    const int MODE_HAND = 1;
    public const int MODE_AUTO = 2;

    private int mode;

    public RectTransform rt_scrollRect;
    public RectTransform rt_rightButton;

    public Button btn_mode;
    public Image btn_mode_image;
    public Sprite sprite_hand;
    public Sprite sprite_auto;

    Quaternion to_sr;
    Quaternion to_rb;
    Quaternion from_sr;
    Quaternion from_rb;

    private RocketLauncher rocket_launcher;

	void Start () 
    {
        rocket_launcher = FindObjectOfType<RocketLauncher>();

        // The button shows the sprite of the mode a click would switch to, so hand mode starts
        // with the auto sprite.
        mode = MODE_HAND;
        btn_mode_image.sprite = sprite_auto;

        // The scroll rect turns to +90 about y and the right button to -90; both return to zero.
        to_sr.eulerAngles = new Vector3(0, 90, 0);
        to_rb.eulerAngles = new Vector3(0, -90, 0);
        from_sr.eulerAngles = new Vector3(0, 0, 0);
        from_rb.eulerAngles = new Vector3(0, 0, 0);

        btn_mode.onClick.AddListener(() =>
        {
            if (mode > 0)
            {
                if (mode == MODE_HAND)//hand
                {
                    // Stops a Show still running so two coroutines don't Slerp the same transforms
                    // against each other.
                    StopAllCoroutines();
                    btn_mode_image.sprite = sprite_hand;                 
                    InvokeRepeating("AutoRocket", 0, 0.5f); 
                    // The first pass of Hide runs before StartCoroutine returns, so mode is
                    // already MODE_AUTO when this handler ends.
                    StartCoroutine(Hide());                    
                }
                else if (mode == MODE_AUTO)//auto
                {                    
                    StopAllCoroutines();
                    // CancelInvoke with no name cancels every Invoke on this component, which here
                    // is AutoRocket.
                    CancelInvoke();
                    btn_mode_image.sprite = sprite_auto;
                    StartCoroutine(Show());


                }                
            }
        });
	}
    IEnumerator Hide()
    {
        while (true)
        {
            // A y rotation of -90 reads as about 270 in eulerAngles, hence the 270.1 bound.
            if (rt_scrollRect.eulerAngles.y > 89.9f && rt_rightButton.eulerAngles.y < 270.1f)
            {
                break;
            }
            mode = MODE_AUTO;
            // Slerp with t = 8 * deltaTime closes a fixed share of the remaining angle each frame,
            // so the turn eases out; at 60 fps each frame covers about 13% of the gap.
            rt_scrollRect.rotation = Quaternion.Slerp(rt_scrollRect.rotation, to_sr, 8 * Time.deltaTime);
            rt_rightButton.rotation = Quaternion.Slerp(rt_rightButton.rotation, to_rb, 8 * Time.deltaTime);
            yield return null;
        }
        mode = MODE_AUTO;
        yield return null;
    }

    IEnumerator Show()
    {
        while (true)
        {
            if (rt_scrollRect.eulerAngles.y < 0.1f && rt_rightButton.eulerAngles.y > -0.1f)
            {
                break;
            }
            mode = MODE_HAND;
            rt_scrollRect.rotation = Quaternion.Slerp(rt_scrollRect.rotation, from_sr, 8 * Time.deltaTime);
            rt_rightButton.rotation = Quaternion.Slerp(rt_rightButton.rotation, from_rb, 8 * Time.deltaTime);
            yield return null;
        }
        mode = MODE_HAND;
        yield return null;
    }

    private void AutoRocket()
    {
        // a is 0-99: below 30 fires two rockets, 31-59 fires three, and 30 or 60-99 fires one.
        int a = Random.Range(0, 100);

        if (a < 30)
        {
            // Colour 0-5 and explosion 0-9, which Rocket turns into prefab names FX_fireWork_1 to
            // FX_fireWork_10.
            rocket_launcher.Launch(Random.Range(0, 6), Random.Range(0, 10));
            rocket_launcher.Launch(Random.Range(0, 6), Random.Range(0, 10));
        }
        else if (a > 30 && a < 60)
        {
            rocket_launcher.Launch(Random.Range(0, 6), Random.Range(0, 10));
            rocket_launcher.Launch(Random.Range(0, 6), Random.Range(0, 10));
            rocket_launcher.Launch(Random.Range(0, 6), Random.Range(0, 10));
        }
        else
        {
            rocket_launcher.Launch(Random.Range(0, 6), Random.Range(0, 10));
        }
    }
}
