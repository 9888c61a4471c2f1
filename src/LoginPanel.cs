/*
 * Shows the logo for two seconds, swaps it for the splash, then 0.1 s later loads the "main"
 * scene; each Invoke schedules the next step.
 */
using UnityEngine;

public class LoginPanel : MonoBehaviour {

    private const string SCENE_PLAY = "main";

    public Transform splashRoot;
    public Transform logoRoot;
    float splashTime = 0.1f;
    float logoTime = 2;
	

	void Start () {

        Invoke("HideLogo", logoTime);
	}

    void HideLogo()
    {
        logoRoot.gameObject.SetActive(false);
        splashRoot.gameObject.SetActive(true);

        Invoke("LoadScene",splashTime);        
    }

    //from logo to scene
    void LoadScene()
    {
        Application.LoadLevel(SCENE_PLAY);
    }
}
