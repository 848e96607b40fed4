/*
 * Toggles the shared audio controller on click, then swaps the button sprite depending on whether
 * audio is now playing.
 */
using UnityEngine;
using UnityEngine.UI;

public class AudioUI : MonoBehaviour {
	 
	public Sprite mute;
	public Sprite unmute;
	public Image image;
	 
	public void ButtonClicked(){
		Controller.INSTANCE.GetComponent<AudioController>().Toggle();
		 
		if(Controller.INSTANCE.GetComponent<AudioController>().IsAudioPlaying()){
			image.sprite = mute;
		}else{
			image.sprite = unmute;
		}
	}
}
