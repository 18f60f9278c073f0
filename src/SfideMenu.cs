/*
 * Snaps a horizontally dragged tab strip to a tab when a drag ends and refreshes only a tab that
 * has just become visible. The tab spacing is the strip width divided by nSchede - 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class SfideMenu : MonoBehaviour
{
    //SPOSTAMENTO
    public GameObject challenge_icon;
    public GameObject back_icon;
    public RectTransform content;
    public int schedaCorrente;
    public float delta;
    public int nSchede;
    public LevelView[] views;

    public CanvasScaler scaler;
    private int prevScheda;

    void Start()
    {
        views[0].StartCoroutine(views[0].UpdateMenuTab());
        prevScheda = 0;
    }
    void OnEnable()
    {
    }
    private void OnDisable()
    {
        challenge_icon.SetActive(true);
        back_icon.SetActive(false);
    }

    public void EndDrag()
    {
        // Clamped to 0..nSchede-1, so a drag past either end snaps back to the first or last tab.
        int nuova = Mathf.Clamp(NextScheda(), 0, nSchede - 1);
        LeanTween.moveX(content, nuova * -delta, 0.1f);

        if (nuova != prevScheda)
        {
            views[nuova].StartCoroutine(views[nuova].UpdateMenuTab());
        }
        prevScheda = nuova;

    }

    public void valueChange()
    {

    }

    int SchedaCorrente()
    {
        delta = content.sizeDelta.x / (nSchede - 1);
        // Truncates toward zero, so x -1900 with delta 1000 gives tab 1.
        return (int)(-content.localPosition.x / delta);
    }


    int NextScheda()
    {
        int i = SchedaCorrente();
        // A drag more than a quarter tab past the previous tab moves forward one; e.g. delta 1000,
        // previous tab 0, x -300 gives i 0, and 300 > 250 returns tab 1.
        if (-content.localPosition.x > prevScheda * delta + delta / 4)
        {
            return i + 1;
        }
        else if (-content.localPosition.x < prevScheda * delta - delta / 4)
        {
            return i;
        }
        return i;
    }
    //SPOSTAMENTO
}
