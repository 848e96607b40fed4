/*
 * Holds the player's profile in public fields, persists it as a BinaryFormatter file under
 * persistentDataPath, and uploads it once to a web endpoint. Awake reads the file if present and
 * sets profileExists. Start subscribes to reachability changes, and when the network is verified
 * and an existing profile is not yet marked sent, a GET request is made whose success marks it
 * sent and saves. UserData is the serialized snapshot copied to and from the fields.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

public class UserProfile : MonoBehaviour {

	[System.Serializable]
	public class UserData {
		public string profileName;
		public int profileAvatarID;
		public int profileCurrency;
		public bool profileAdsDisabled;
		public bool profileSentOnline;
	}

	/// <summary>
	/// Restricts deserialization to UserData by full type name; any other type in the stream throws
	/// SerializationException.
	/// </summary>
	private sealed class UserDataBinder : SerializationBinder {
		public override System.Type BindToType(string assemblyName, string typeName) {
			if (typeName == typeof(UserData).FullName) {
				return typeof(UserData);
			}
			throw new SerializationException ("Unexpected type in profile data: " + typeName);
		}
	}
		
	public string profileName;
	public int profileAvatarID;
	public int profileCurrency;
	public bool profileExists = false;
	public bool profileAdsDisabled;
	public bool profileSentOnline;

	private string addProfileURL = "http://profiles.example/app/new_profile.php?";

	private const string PROFILE_DATA_PATH = "/userData.dat";

	private void Awake() {
		CheckForProfile ();
	}

	private void Start() {
		InternetReachabilityVerifier.Instance.statusChangedDelegate += CheckInternetStatus;
	}

	public void CheckForProfile() {
		if (File.Exists (Application.persistentDataPath + PROFILE_DATA_PATH)) {
			profileExists = true;
			LoadUserData ();
		} else {
			profileExists = false;
		}
	}

	private void CheckInternetStatus(InternetReachabilityVerifier.Status status) {
		switch (status) {
			case InternetReachabilityVerifier.Status.NetVerified:
				CheckSentOnline ();
				break;
		}
	}

	private void CheckSentOnline() {
		if (!profileSentOnline && profileExists) {
			StartCoroutine( UploadProfile(profileName, profileAvatarID) );
		}
	}



	private IEnumerator UploadProfile(string profileName, int profileAvatarID){
		// For example, name "Ann" with avatar ID 3 appends "profilename=Ann&profilepicture=3" to
		// the base URL.
		string profileURL = addProfileURL + "profilename=" + WWW.EscapeURL(profileName) + "&profilepicture=" + profileAvatarID;

		WWW profPost = new WWW(profileURL);
		yield return profPost;

		// On failure profileSentOnline stays false, so the next verified-network event retries.
		if (profPost.error != null) {
			print ("ERROR: " + profPost.error);
		} else {
			// Profile successfully sent
			profileSentOnline = true;
			SaveUserData ();
		}
	}

	public void LoadUserData() {
		BinaryFormatter bF = new BinaryFormatter ();
		bF.Binder = new UserDataBinder ();
		using FileStream workingFile = File.Open (Application.persistentDataPath + PROFILE_DATA_PATH, FileMode.Open);
		// Throws if the file does not hold a UserData stream; CheckForProfile does not catch it.
		UserData userData = (UserData)bF.Deserialize (workingFile);
		workingFile.Close ();

		profileName = userData.profileName;
		profileAvatarID = userData.profileAvatarID;
		profileCurrency = userData.profileCurrency;
		profileAdsDisabled = userData.profileAdsDisabled;
		profileSentOnline = userData.profileSentOnline;
	}

	public void SaveUserData() {
		BinaryFormatter bF = new BinaryFormatter ();
		// File.Create overwrites any existing profile file.
		FileStream workingFile = File.Create (Application.persistentDataPath + PROFILE_DATA_PATH);
		UserData userData = new UserData();
		
		userData.profileName = profileName;
		userData.profileAvatarID = profileAvatarID;
		userData.profileCurrency = profileCurrency;
		userData.profileAdsDisabled = profileAdsDisabled;
		userData.profileSentOnline = profileSentOnline;

		bF.Serialize (workingFile, userData);
		workingFile.Close ();
	}

	/// <summary>
	/// Only the file is removed; the in-memory fields and profileExists keep their values.
	/// </summary>
	public void WipeProfile() {
		if (File.Exists (Application.persistentDataPath + PROFILE_DATA_PATH)) {
			File.Delete (Application.persistentDataPath + PROFILE_DATA_PATH);			
		}
	}

}
