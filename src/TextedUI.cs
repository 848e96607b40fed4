using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

/// <summary>
/// Allows a text object (Text) to be localized
/// </summary>
public class TextedUI : MonoBehaviour {

    public string key;
    private Text textObject;

    void Awake()
    {
        // A Text on this object wins, otherwise the first Text among the children is used. Start
        // needs one of the two.
        if (GetComponent<Text>())
        {
            textObject = GetComponent<Text>();
        } else
        {
            textObject = GetComponentInChildren<Text>();
        }
    }

    void Start()
    {
        // Set once here, so later language changes do not update this text.
        textObject.text = LanguageManager.Instance.GetTextValue(key);
    }
}
