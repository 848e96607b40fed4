/*
 * Holds avatar entries set in the inspector and looks them up by ID.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Avatars {

	public int avatarID;
	public string avatarName;
	public string avatarPath;

}

public class AvatarsDB : MonoBehaviour {
	
	public List<Avatars> avatars = new List<Avatars>();

	public Avatars GetAvatarByID(int id) {

		// Unmatched IDs return the first avatar; an empty list throws here.
		Avatars finalAvatar = avatars[0];

		for (int i = 0; i < avatars.Count; i++) {
			if (avatars[i].avatarID == id) {
				finalAvatar = avatars[i];
				break;
			}
		}

		return finalAvatar;

	}

}
