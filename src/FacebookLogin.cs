/*
 * Handles Facebook login for a Unity game on one persistent object that registers itself with
 * Manager, starts the SDK and stays disabled until SetInit runs. A menu button, the chat room or
 * sharing asks for login, and each sets fields that pick the follow-up work, since every path ends
 * in the same LoginCallback. On success, OnLoggedIn saves the user id, loads the profile picture
 * on button, chat or share logins, and asks for the user's profile. APICallback then saves the
 * first name, refreshes the menu and replays the button's click handlers. Game time stops while
 * the SDK hides the game.
 */
using UnityEngine;
using Facebook;
using System.Collections.Generic;
using System.Collections;

public class FacebookLogin : MonoBehaviour
{
  private UIButton loadDataButton;
  private bool isForChat;
  private bool isToShare;
  void Awake ()
  {
    // The object survives scene loads, so SDK callbacks still reach it after a level change.
    DontDestroyOnLoad (gameObject);
    Singleton<Manager>.Instance.facebookObject = gameObject;
    enabled = false;
    FB.Init (SetInit, OnHideUnity);
  }
  private void SetInit ()
  {
    Util.Log ("SetInit");
    enabled = true; // "enabled" is a property inherited from MonoBehaviour
    if (FB.IsLoggedIn) {
      Util.Log ("Already logged in");
      OnLoggedIn ();
    }
  }

  private void OnHideUnity (bool isGameShown)
  {
    Util.Log ("OnHideUnity");
    if (!isGameShown) {
      // Time-scaled play freezes while the SDK's UI covers the game and resumes when it is shown
      // again.
      Time.timeScale = 0;
    } else {
      Time.timeScale = 1;
    }
  }

  public void OnClickFbLogin (UIButton lDataButton)
  {
    loadDataButton = lDataButton;
    FB.Login ("public_profile,email,publish_actions,user_friends", LoginCallback);
  }

  public void ChatFbLogin ()
  {
    isForChat = true;
    // With no button, OnLoggedIn skips the button branch and APICallback replays no handlers.
    loadDataButton = null;
    FB.Login ("public_profile,email,publish_actions,user_friends", LoginCallback);

  }

  public void ShareFbLogin ()
  {
    isToShare = true;
    loadDataButton = null;
    FB.Login ("public_profile,email,publish_actions,user_friends", LoginCallback);
  }

  void LoginCallback (FBResult result)
  {
    Util.Log ("LoginCallback");
    if (FB.IsLoggedIn) {
      OnLoggedIn ();
    } else {
      Singleton<Manager>.Instance.DisplayAlert ("Facebook Not Logged In");
      // A failed or cancelled login resumes the game, since the login overlay may have paused it
      // through OnHideUnity, and leaves no chat or share flag for the next login.
      Time.timeScale = 1;
      isForChat = isToShare = false;
    }
  }

  void OnLoggedIn ()
  {
    Singleton<Manager>.Instance.DisplayAlert ("Facebook successfully logged in");
    Util.Log ("Logged in. ID: " + FB.UserId);
    PlayerPrefs.SetString ("fbid", FB.UserId);
    Singleton<Manager>.Instance.GetUserDataFromIxlelin ();
    // The branches are checked in order, so a button login other than InviteAndGetCoins is handled
    // before either flag.
    if (loadDataButton != null && loadDataButton.name != "InviteAndGetCoins") {
      Singleton<Manager>.Instance.LoadPictureAPI (PlayerPrefs.GetString ("fbid"), Singleton<Manager>.Instance.profilePic);
    } else if (isForChat) {
      Singleton<Manager>.Instance.LoadPictureAPI (PlayerPrefs.GetString ("fbid"), Singleton<Manager>.Instance.profilePic);
      GameObject.FindGameObjectWithTag ("Root").transform.Find ("ChatRoom").SendMessage ("Message");
      // The flag is cleared once used, so a later login does not open the chat again.
      isForChat = false;
    } else if (isToShare) {
      Singleton<Manager>.Instance.LoadPictureAPI (PlayerPrefs.GetString ("fbid"), Singleton<Manager>.Instance.profilePic);
      GameObject.FindGameObjectWithTag ("GameController").SendMessage ("OnClickPostOnWall");
      isToShare = false;
    }
    // Request player info
    FB.API ("me?fields=id,first_name,last_name,email,gender", HttpMethod.GET, APICallback);
  }

  void APICallback (FBResult result)
  {
    Util.Log ("APICallback");

    if (result.Error != null) {
      Util.LogError (result.Error);
      // Let's just try again
      FB.API ("me?fields=id,first_name,last_name,email,gender", HttpMethod.GET, APICallback);
      return;
    }

    var profile = Util.DeserializeJSONProfile (result.Text);
    Singleton<Manager>.Instance.userName = profile ["first_name"];
    PlayerPrefs.SetString ("UserName", Singleton<Manager>.Instance.userName);
    if (Application.loadedLevelName.Contains ("Menu")) {
      GameObject.Find ("Player&BikeManager").SendMessage ("UpdateMainMenu");
    }
    // Replays the button's handlers only for a plain button login, after the name is stored, so
    // they can read it.
    if (loadDataButton != null && !isForChat && !isToShare) {
      for (int i = 0; i < loadDataButton.onClick.Count; i++) {
        EventDelegate eventDelegate = loadDataButton.onClick [i];
        eventDelegate.Execute ();
      }
    }
  }

  delegate void LoadPictureCallback (Texture texture);

  void MyPictureCallback (Texture texture)
  {
    Util.Log ("MyPictureCallback");
    if (texture == null) {
      // Let's just try again
      LoadPictureUserAPI (Util.GetPictureURL ("me", 65, 65), MyPictureCallback);
      return;
    }
  }

  void LoadPictureUserAPI (string url, LoadPictureCallback callback)
  {
    FB.API (url, HttpMethod.GET, result => {
      if (result.Error != null) {
        Util.LogError (result.Error);
        return;
      }

      string profilePicAssetPath = Util.DeserializePictureURLString (result.Text);
      // The API reply holds only the picture's URL, and the coroutine downloads the image.
      StartCoroutine (LoadPictureEnumerator (profilePicAssetPath, callback));
    });
  }

  IEnumerator LoadPictureEnumerator (string url, LoadPictureCallback callback)
  {
    WWW www = new WWW (url);
    yield return www;
    callback (www.texture);
    // The texture is destroyed right after the callback, so the callback must use it at once and
    // not keep it.
    DestroyImmediate (www.texture);
    www.Dispose ();
  }

  int getScoreFromEntry (object obj)
  {
    // The cast throws unless obj is a string-keyed dictionary, and the lookup throws if it has no
    // "score" key.
    Dictionary<string, object> entry = (Dictionary<string,object>)obj;
    return System.Convert.ToInt32 (entry ["score"]);
  }
}
