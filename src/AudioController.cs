/*
 * Plays the game's sound effects through one AudioSource, gated by an audioEnabled flag that Mute,
 * Unmute and Toggle change.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class AudioController : MonoBehaviour {

	public AudioClip buttonSound;
	public AudioClip correctSound;
	public AudioClip incorrectSound;
	public AudioClip victorySound;

	private AudioSource audioSource;

	private bool audioEnabled = true;


	private void Awake() {
		audioSource = GetComponent<AudioSource>();
	}

	public void Mute() {
		if (audioEnabled) {
			audioEnabled = false;	
		}
	}

	public void Unmute() {
		if (!audioEnabled) {
			audioEnabled = true;			
		}
	}

	/// <summary>
	/// Reports the enabled flag, not whether the source is currently playing anything.
	/// </summary>
	public bool IsAudioPlaying() {
		return audioEnabled;
	}

	/// <summary>
	/// Toggle also stops or resumes the source's own clip, while Mute and Unmute only change the
	/// flag.
	/// </summary>
	public void Toggle() {
		audioEnabled = !audioEnabled;

		if (!audioEnabled) {
			audioSource.Stop();
			return;
		}
		else {
			audioSource.Play();
		}

	}

	public void PlaySound(string id) {
		if (audioEnabled) {
			// Unknown ids play nothing.
			switch (id) {
			case "button":
				audioSource.PlayOneShot(buttonSound, 1.5f);
				break;
			case "correct":
				audioSource.PlayOneShot(correctSound, 1.5f);
				break;
			case "incorrect":
				audioSource.PlayOneShot(incorrectSound, 1.5f);
				break;
			case "victory":
				audioSource.PlayOneShot(victorySound, 1.5f);
				break;
			}
		}
	}
}
