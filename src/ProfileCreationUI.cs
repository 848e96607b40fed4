using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Profile creation screen with a name input and an avatar grid. The profile is always saved
/// locally and uploaded when online.
/// </summary>
public class ProfileCreationUI : MonoBehaviour {

    public InputField profileName;
    public GameObject profileAvatarPanel, profileAvatarPrefab;

    public AvatarUI currentlySelectedAvatar;
    public Button profileCreateButton;

    private List<Avatars> availableAvatars;
    /// <summary>
    /// The address ends in "?", so UploadProfile appends its parameters directly.
    /// </summary>
    string addProfileURL = "http://profiles.example/api/new_profile.php?";

    void Awake()
    {
        // Read in Awake so Start can instantiate one entry per avatar.
        availableAvatars = Controller.INSTANCE.GetComponent<AvatarsDB>().avatars;
    }

    void Start()
    {
        for (int i = 0; i < availableAvatars.Count; i++)
        {
            GameObject aObj = Instantiate(profileAvatarPrefab, profileAvatarPanel.transform);
            // Instantiate runs AvatarUI's Awake before myAvatar is assigned here.
            aObj.GetComponent<AvatarUI>().myAvatar = availableAvatars[i];
        }
    }

    void LateUpdate()
    {
        // Re-evaluated every frame so that CreateProfile only runs with a non-empty name and a
        // selected avatar, and currentlySelectedAvatar is never null there.
        bool hasEnteredName = profileName.text.Length > 0;

        bool hasChosenAvatar = !(currentlySelectedAvatar == null);

        if(hasEnteredName && hasChosenAvatar)
        {
            profileCreateButton.interactable = true;
        }
        else
        {
            profileCreateButton.interactable = false;
        }
    }

    //"create profile" button calls this
    public void CreateProfile()       
    {
        Controller.INSTANCE.GetComponent<AudioController>().PlaySound("button");

        //1 - get profile's name and image
        string profName = profileName.text.ToUpper();
        int profileAvatarID = currentlySelectedAvatar.myAvatar.avatarID;

        //2 - send to web
        if (InternetReachabilityVerifier.Instance.status == InternetReachabilityVerifier.Status.NetVerified)
        {
            // The profile below is saved before the request finishes, and the move to the menu
            // waits for the coroutine.
            SendProfileToWeb(profName, profileAvatarID);

            UserProfile up = Controller.INSTANCE.GetCurrentUserProfile();
            up.profileName = profName;
            up.profileAvatarID = profileAvatarID;
            up.profileSentOnline = false; // UploadProfile sets it once the server has the profile
            up.SaveUserData();
        }
        else
        {
            UserProfile up = Controller.INSTANCE.GetCurrentUserProfile();
            up.profileName = profName;
            up.profileAvatarID = profileAvatarID;
            up.profileSentOnline = false;
            up.SaveUserData();

            // Offline, the profile is saved with profileSentOnline false and the screen leaves at
            // once.
            Controller.INSTANCE.MoveToScene((int)Controller.SceneCode.MENU);
        }
    }

    private void SendProfileToWeb(string profileName, int profileAvatarID)
    {
        StartCoroutine(UploadProfile(profileName, profileAvatarID));
    }

    IEnumerator UploadProfile(string profileName, int profileAvatarID)
    {
        // The name is URL-escaped and the avatar ID is appended as a number. For example, "ACE"
        // with 3 gives "profilename=ACE&profilepicture=3".
        string profileURL = addProfileURL + "profilename=" + WWW.EscapeURL(profileName) + "&profilepicture=" + profileAvatarID;

        //sends request
        WWW profPost = new WWW(profileURL);
        yield return profPost;

        // The screen moves to the menu whether or not the request failed, and after a failure
        // profileSentOnline stays false.
        Controller.INSTANCE.MoveToScene((int)Controller.SceneCode.MENU);

        if (profPost.error != null)
            print("ERROR: " + profPost.error);
        else
        {
            UserProfile up = Controller.INSTANCE.GetCurrentUserProfile();
            up.profileSentOnline = true;
            up.SaveUserData();
        }
    }

    /// <summary>
    /// Logic for avatar selectable UI
    /// </summary>
    /// <param name="selectedAvatar">Avatar selected</param>
    public void SelectAvatar(AvatarUI selectedAvatar)
    {
        //check if an avatar was already selected
        if(currentlySelectedAvatar != null)
        {
            //if so, THEN make that avatar interactable
            currentlySelectedAvatar.myButton.interactable = true;

            //after that, redefine the avatar
            currentlySelectedAvatar = selectedAvatar;

            //make that avatar uninteractable
            currentlySelectedAvatar.myButton.interactable = false;
        }
        else //if one wasn't selected previously, don't worry  about making the previously selected avatar interactable
        {
            //redefine the avatar
            currentlySelectedAvatar = selectedAvatar;

            //make it uninteractable
            currentlySelectedAvatar.myButton.interactable = false;
        }
    }
}
