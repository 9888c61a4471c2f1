/*
 * Lets the player pick one of six background sprites and keeps the choice in PlayerPrefs. Start
 * restores the saved name (default "bg1") through the same BtnEvent path a click uses, then wires
 * every child Button to BtnEvent by its GameObject name, so button names must match the switch
 * cases. SetToggleImage marks the chosen entry, and the close button only hides panel_root.
 */
using UnityEngine;
using UnityEngine.UI;

public class BackgroundPanel : MonoBehaviour {

    private const string BG_PLAYERPREFS = "BG_NAME";
    private const string CLOSE_BTN = "close btn";

    public Image bgImage;
    public Image[] toggleImages;

    public Sprite[] bgTextures;
    public Sprite toggleTexS;
    public Sprite toggleTexUS;

    public Button[] btns;

    public GameObject panel_root;

    void OnEnable()
    {
        if (btns.Length < 1)
        {
            btns = GetComponentsInChildren<Button>();
        }
    }

    void Start () 
    {
        btns = GetComponentsInChildren<Button>();

        string bgname = PlayerPrefs.GetString(BG_PLAYERPREFS, "bg1");
        Debug.LogError("bgname : " + bgname);
        BtnEvent(bgname);

        int max = btns.Length;
        for (int i = 0; i < max; i++)
        {
            // Copied into a local declared inside the loop so each listener keeps its own button
            // name rather than the last one.
            string name = btns[i].gameObject.name;
            btns[i].onClick.AddListener(() =>
            {
                BtnEvent(name);
            });
        }
       
    }

    private void BtnEvent(string name)
    {
        Debug.LogError(name);
        if (!name.Equals(CLOSE_BTN))
        {
            PlayerPrefs.SetString(BG_PLAYERPREFS, name);
        }
        switch (name)
        {
            case "bg1":
                // bgTextures needs at least six sprites; "bg3" shows bgTextures[2].
                bgImage.sprite = bgTextures[0];
                SetToggleImage(0);
                break;
            case "bg2":
                bgImage.sprite = bgTextures[1];
                SetToggleImage(1);
                break;
            case "bg3":
                bgImage.sprite = bgTextures[2];
                SetToggleImage(2);
                break;
            case "bg4":
                bgImage.sprite = bgTextures[3];
                SetToggleImage(3);
                break;
            case "bg5":
                bgImage.sprite = bgTextures[4];
                SetToggleImage(4);
                break;
            case "bg6":
                bgImage.sprite = bgTextures[5];
                SetToggleImage(5);
                break;
            case CLOSE_BTN:
                panel_root.SetActive(false);
                break;
        }
    }

    private void SetToggleImage(int id)
    {
        int max = toggleImages.Length;
        // The id entry gets the selected sprite and every other entry the unselected one; an id
        // past the array leaves all toggles unselected.
        for (int i = 0; i < max; i++)
        {
            if (id == i)
            {
                toggleImages[i].sprite = toggleTexS;
            }
            else
            {
                toggleImages[i].sprite = toggleTexUS;
            }
        }
    }
}
