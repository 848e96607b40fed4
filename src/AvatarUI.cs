/*
 * Makes one avatar tile selectable. At start it loads the tile's picture from Resources under a
 * Heroes folder. On click it plays the button sound and hands itself to the parent
 * profile-creation UI.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class AvatarUI : MonoBehaviour, IPointerClickHandler {

	public Avatars myAvatar;
	public Button myButton;
	public Image myImage;
	private ProfileCreationUI profileCreator;
	 
	private void Awake(){
		myImage = GetComponent<Image>();
		myButton = GetComponent<Button>();
		// Found in Awake so the click handler can reach it, which means the tile must sit under a
		// ProfileCreationUI.
		profileCreator = GetComponentInParent<ProfileCreationUI>();
	}
	 
	private void Start(){
		LoadAvatarImage();
	}
	 
	private void LoadAvatarImage(){
		string path = "Heroes/" + myAvatar.avatarPath;
		// When nothing loads at the path, the image keeps whatever sprite it already had.
		if(Resources.Load(path)){
			Texture2D texture = Resources.Load(path) as Texture2D;
			Sprite image = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
			myImage.sprite = image;
		}
	}
	 
	public void OnPointerClick(PointerEventData eventData){
		 
		Controller.INSTANCE.GetComponent<AudioController>().PlaySound("button");
		profileCreator.SelectAvatar(this);
		 
	}
}
