/*
 * On click, plays the button sound and shows a native Android message whose title, body and
 * confirm label come from the localization table.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class InfoButtonUI : MonoBehaviour {
	 
	public void ClickButton(){
		Controller.INSTANCE.GetComponent<AudioController>().PlaySound("button");
		 
		string title = LanguageManager.Instance.GetTextValue("All.legalTitle");
		string message = LanguageManager.Instance.GetTextValue("All.legalComment");
		string confirm = LanguageManager.Instance.GetTextValue("All.legalConfirm");
		AndroidMessage.Create(title, message, confirm);
	}
}
