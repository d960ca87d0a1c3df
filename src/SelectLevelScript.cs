/*
 * Sets up the level-select screen. Start reads the highest unlocked level for the current map from
 * PlayerPrefs, defaulting to 1. It then walks the buttons "Button 0" to "Button 19": unlocked ones
 * show their number and start that level, and locked ones show a lock. playGame stores the chosen
 * level and loads the shop scene; Escape returns to map selection.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectLevelScript : MonoBehaviour
{
    public GameObject button;
    public Transform parentList;

    void Start()
    {
        StaticManager.levelPass = PlayerPrefs.GetInt("levelPass" + StaticManager.currentMapIndex, 1);
        Transform panel = GameObject.Find("Canvas").transform.Find("Panel");
        var level = 1;
        for (int i = 0; i < 20; i++)
        {
            GameObject button = parentList.Find("Button " + i).gameObject;


            if (level <= StaticManager.levelPass)
            {
                button.transform.Find("Text").gameObject.SetActive(true);
                button.transform.Find("Box").gameObject.SetActive(true);
                button.transform.Find("Lock").gameObject.SetActive(false);

                button.transform.Find("Text").GetComponent<Text>().text = string.Empty + level;
                // The copy gives each lambda its own value; capturing level directly would make
                // every button see its final value, 21.
                int buttonLevel = level;
                button.GetComponent<Button>().onClick.AddListener(() => playGame(buttonLevel));
            }
            else
            {
                button.transform.Find("Text").gameObject.SetActive(false);
                button.transform.Find("Box").gameObject.SetActive(false);
                button.transform.Find("Lock").gameObject.SetActive(true);
                // 1000 exceeds levelPass whenever levelPass stays below it, so the guard in
                // playGame ignores the click.
                button.GetComponent<Button>().onClick.AddListener(() => playGame(1000));
            }

            level++;
        }
    }

    public void back()
    {
        Application.LoadLevel("selectmap");
    }

    public void playGame(int level)
    {
        // Rejects levels that are not yet unlocked, including the 1000 passed by locked buttons.
        if (level > StaticManager.levelPass) return;

        StaticManager.level = level;
        Application.LoadLevelAsync("shop");
    }

    public void nextScene()
    {
        Application.LoadLevelAsync("shop");
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
            Application.LoadLevelAsync("selectmap");
    }
}
