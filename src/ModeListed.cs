/*
 * Toggles between a collapsed button and an open mode list: each press flips modesShown, then
 * either hides this object's image, button and label and shows modeScroller, or does the reverse.
 */
using UnityEngine;
using UnityEngine.UI;

public class ModeListed : MonoBehaviour {

    public GameObject modeScroller;
    public Text modeText;

    /// <summary>
    /// Starts false, so the first press opens the list.
    /// </summary>
    bool modesShown = false;

    public void ToggleModes()
    {
        Controller.INSTANCE.GetComponent<AudioController>().PlaySound("button");
        modesShown = !modesShown;

        if (modesShown)
        {
            DisableMyComponents();
            modeScroller.SetActive(true);
        }
        else if(!modesShown)
        {
            EnableMyComponents();
            modeScroller.SetActive(false);
        }
    }

    private void DisableMyComponents()
    {
        this.GetComponent<Image>().enabled = false;
        this.GetComponent<Button>().enabled = false;
        modeText.enabled = false;
    }

    private void EnableMyComponents()
    {
        this.GetComponent<Image>().enabled = true;
        this.GetComponent<Button>().enabled = true;
        modeText.enabled = true;
    }

}
