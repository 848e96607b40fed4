/*
 * Forwards clicks on one answer button to the quotes mode with this button's hero ID, ignoring
 * clicks while the button isn't interactable.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class HeroGuessUI : MonoBehaviour, IPointerClickHandler {

	public int heroID;
	public Button myButton;
	public Image myImage;
	public QuotesMode qM;
	 
	private void Awake(){
		myImage = GetComponent<Image>();
		myButton = GetComponent<Button>();
	}
	  
	public void OnPointerClick(PointerEventData eventData){
		if(myButton.interactable){
			qM.ButtonClicked(heroID);
		}
	}
}
