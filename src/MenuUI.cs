/*
 * Drives the main menu. It caches the current user profile in Awake and shows its avatar and name
 * on Start. Mode buttons become scene changes, and the wipe action clears the profile, deletes its
 * save file and quits.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

public class MenuUI : MonoBehaviour {

	public Image profileImage;
	public Text profileNameText;
	private UserProfile myProfile;
	 
	private void Awake(){
		myProfile = Controller.INSTANCE.GetCurrentUserProfile();
	}
	 
	void Start () {
		SetProfileView();
	}

	private void SetProfileView(){
		// The avatar is looked up by the profile's stored ID, and the picture is replaced only if
		// a resource exists at its path.
		Avatars avatar = Controller.INSTANCE.GetComponent<AvatarsDB>().GetAvatarByID(myProfile.profileAvatarID);
		string path = "Heroes/" + avatar.avatarPath;
		if(Resources.Load(path)){
			Texture2D texture = Resources.Load(path) as Texture2D;
			Sprite image = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
			profileImage.sprite = image;
		}
		profileNameText.text = myProfile.profileName;
	}
	 
	public void EnterMode(int mode){
		Controller.INSTANCE.MoveToScene(mode);
	}
	 
	/// <summary>
	/// Clears the in-memory profile before removing its save file, then ends the application.
	/// </summary>
	public void WipeProfile(){
		myProfile.WipeProfile();
		if(File.Exists(Application.persistentDataPath + "/heroProfile.dat")){
			File.Delete(Application.persistentDataPath + "/heroProfile.dat");
		}
		Application.Quit();
	}
}
