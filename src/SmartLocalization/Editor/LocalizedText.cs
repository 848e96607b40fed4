/*
 * Keeps a Text component's string in step with the current language: Start caches the Text,
 * subscribes to the manager's language-change event and applies localizedKey at once; OnDestroy
 * unsubscribes only while a manager instance exists.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SmartLocalization.Editor{
[RequireComponent(typeof(Text))]
public class LocalizedText : MonoBehaviour
{
    private Text textObject;
    public string localizedKey = "INSERT_KEY_HERE";
    
    void Start ()
    {
        textObject = GetComponent<Text>();
        LanguageManager languageManager = LanguageManager.Instance;
        languageManager.OnChangeLanguage += OnChangeLanguage;
        OnChangeLanguage(languageManager);
    }
	
    void OnDestroy()
    {
        if(LanguageManager.HasInstance)
            LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
    }

    void OnChangeLanguage(LanguageManager languageManager)
    {
        textObject.text = LanguageManager.Instance.GetTextValue(localizedKey);
    }
}
}
