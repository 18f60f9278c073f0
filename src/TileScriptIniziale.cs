/*
 * Start tile that shows the tutorial while the Tutorial flag is 0 and the coins otherwise; it
 * destroys itself when disabled, so it is never reused.
 */
using UnityEngine;

public class TileScriptIniziale : TileScriptDalletia
{
    public GameObject tutorial;
    public GameObject monete;
    // Start is called before the first frame update
    void Start()
    {
        if (PlayerPrefs.GetInt("Tutorial", 0) == 0)
        {
            tutorial.SetActive(true);
        }
        else
        {
            monete.SetActive(true);
        }
    }

    /// <summary>
    /// Called from SettingsMenu.ResetTutorial; hides the coins so only the tutorial shows.
    /// </summary>
    public void ActiveTutorial()
    {
        tutorial.SetActive(true);
        monete.SetActive(false);
    }

    private void OnDisable()
    {
        Destroy(gameObject);
    }
}
