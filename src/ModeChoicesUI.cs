using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Collects every Button under this object, inactive ones included, so a mode button can lock or
/// unlock all choices together.
/// </summary>
public class ModeChoicesUI : MonoBehaviour {

    public Button[] allButtons;

    // Use this for initialization
    void Start () {
        // Until Start runs, DisableButtons and EnableButtons act on the inspector array.
        allButtons = transform.GetComponentsInChildren<Button>(true); // 'true' also gets inactive buttons
    }

    /// <summary>
    /// Disables interaction with all interactable items in the scene 
    /// </summary>
    public void DisableButtons()
    {
        for(int i = 0; i < allButtons.Length; i++)
        {
            if(allButtons[i].interactable == true)
            {
                allButtons[i].interactable = false;
            }
        }
    }

    /// <summary>
    /// Enables interaction with all non-interactable items in the scene
    /// </summary>
    public void EnableButtons()
    {
        for (int i = 0; i < allButtons.Length; i++)
        {
            if (allButtons[i].interactable == false)
            {
                // Every collected button becomes interactable, including ones that were off for
                // other reasons.
                allButtons[i].interactable = true;
            }
        }
    }
}
