/*
 * Connects the game to a static Android Java plugin class for login, logout and lookups of the
 * user's profile and friends. The static methods forward each request to the plugin. Replies come
 * back later through the handler methods on this object, which are invoked by name, and those
 * handlers raise the static C# events. Awake must run first: it loads the plugin class and fixes
 * the object's name, and until then every forwarding call does nothing and IsLoggedIn returns
 * false. Profile replies are decoded with MiniJSON into SocialUserData, which can save itself to
 * PlayerPrefs and load itself back, and friend-list replies are decoded into SocialUserFriend
 * arrays.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class GooglePlusManager : MonoBehaviour
{
	/// <summary>
	/// Null until Awake runs, so every static method checks it before calling into Java.
	/// </summary>
	private static AndroidJavaClass plugin;
	
	/// <summary>
	/// All events are static, so subscribers need no reference to the component. Each is
	/// null-checked before raising because it has no subscribers by default.
	/// </summary>
	public static event Action loginDidSucceedEvent;
	/// <summary>
	/// Carries both plugin error text and the fixed text "Login Cancelled" from OnLoginCancel.
	/// </summary>
	public static event Action<string> loginDidFailEvent;
	public static event Action logoutDidSucceedEvent;
	public static event Action<string> logoutDidFailEvent;
	public static event Action<SocialUserData> requestUserDataSucceededEvent;
	public static event Action<SocialUserFriend[]> requestUserFriendsSucceededEvent;
	/// <summary>
	/// Shared by profile and friend-list lookups, for both plugin errors and replies of the wrong
	/// shape.
	/// </summary>
	public static event Action<string> requestFailedEvent;

	void Awake()
	{
		// Keeps the object across scene loads so replies arriving later still have a receiver.
		DontDestroyOnLoad(this);
		// Replies reach the handlers below by this object name, so it must not change.
		this.name = "GooglePlusManager";
		
		plugin = new AndroidJavaClass("com.telvenia.social.googleplusplugin.GPlusActivity");
		
		Debug.Log ("[" + name + "] " + plugin);
	}

	public static void Login()
	{
		Debug.Log ("Login!");
		if (plugin != null)
		{
			plugin.CallStatic("Login");
		}
	}

	public static void Logout()
	{
		Debug.Log ("Logout!");
		if (plugin != null)
		{
			plugin.CallStatic("Logout");
		}
	}

	/// <summary>
	/// Synchronous query that returns false instead of calling Java when the plugin class was never
	/// loaded.
	/// </summary>
	public static bool IsLoggedIn()
	{	
		if (plugin != null)
		{
			return plugin.CallStatic<bool>("IsLoggedIn");
		}

		return false;
	}
	
	/// <summary>
	/// The result arrives later through OnRetrieveUserInfo or OnRetrieveUserInfoError, not as a
	/// return value.
	/// </summary>
	public static void RetrieveUserInfo()
	{
		if (plugin != null)
		{
			plugin.CallStatic("RetrieveUserInfo");
		}
	}
	
	/// <summary>
	/// The result arrives later through OnRetrieveFriendsInfo.
	/// </summary>
	public static void RetrieveFriendsInfo()
	{
		if (plugin != null)
		{
			plugin.CallStatic("RetrieveFriendsInfo");
		}
	}
	
	void OnLoginSuccess()
	{
		Debug.Log ("OnLoginSuccess");
		if (loginDidSucceedEvent != null)
		{
			loginDidSucceedEvent();
		}
	}
	
	void OnLoginError(string error)
	{
		Debug.Log ("OnLoginError: " + error);
		if (loginDidFailEvent != null)
		{
			loginDidFailEvent(error);
		}
	}
	
	/// <summary>
	/// A cancel is reported as a failure through loginDidFailEvent.
	/// </summary>
	void OnLoginCancel()
	{
		Debug.Log ("OnLoginCancel");
		if (loginDidFailEvent != null)
		{
			loginDidFailEvent("Login Cancelled");
		}
	}

	void OnLogoutSuccess()
	{
		Debug.Log ("OnLogoutSuccess");
		if (logoutDidSucceedEvent != null)
		{
			logoutDidSucceedEvent();
		}
	}
	
	void OnLogoutError(string error)
	{
		Debug.Log ("OnLogoutError: " + error);
		if (logoutDidFailEvent != null)
		{
			logoutDidFailEvent(error);
		}
	}
	
	/// <summary>
	/// Common path for request errors, which the parsing handlers below also use.
	/// </summary>
	public void requestFailed(string error)
	{
		Debug.Log ("Request failed: " + error);
		if (requestFailedEvent != null)
		{
			requestFailedEvent(error);
		}
	}

	void OnRetrieveUserInfo(string response)
	{
		// Requires the reply to decode to a JSON object.
		Hashtable userResponse = (Hashtable)MiniJSON.jsonDecode(response);
		
		// An error key stops parsing. Its message is forwarded when error is an object that holds
		// one, otherwise a generic text is sent, and no success event fires.
		if (userResponse.ContainsKey("error"))
		{
			if (userResponse["error"] is Hashtable && ((Hashtable)userResponse["error"]).ContainsKey("message"))
			{
				requestFailed ((string)((Hashtable)userResponse["error"])["message"]);
			} else {
				requestFailed ("Couldn't retrieve user info...");
			}
			return;
		}

		// Each field is copied only when its key is present with the expected type. A missing or
		// mistyped key leaves the string null and Birthday at DateTime.MinValue.
		SocialUserData socialUser = new SocialUserData();
		
		if (userResponse.ContainsKey ("id") && userResponse["id"] is string)
		{
			socialUser.Id = (string)userResponse["id"];
		}
		
		if (userResponse.ContainsKey ("name") && userResponse["name"] is string)
		{
			socialUser.Name = (string)userResponse["name"];
		}
		
		if (userResponse.ContainsKey ("gender") && userResponse["gender"] is string)
		{
			socialUser.Gender = (string)userResponse["gender"];
		}

		if (userResponse.ContainsKey ("username") && userResponse["username"] is string)
		{
			socialUser.Username = (string)userResponse["username"];
		}
		
		if (userResponse.ContainsKey ("birthday") && userResponse["birthday"] is string)
		{
			// Parsed with the invariant culture. If DateTime.Parse cannot read the text it throws
			// FormatException, and no event fires.
			socialUser.Birthday = DateTime.Parse((string)userResponse["birthday"], System.Globalization.CultureInfo.InvariantCulture);
		}
		
		if (userResponse.ContainsKey ("email") && userResponse["email"] is string)
		{
			socialUser.Email = (string)userResponse["email"];
		}
		
		if (userResponse.ContainsKey ("pic_small") && userResponse["pic_small"] is string)
		{
			socialUser.Picture = (string)userResponse["pic_small"];
		}
		
		// Location is a nested object whose name and id are read in separate checks, so either can
		// be set without the other.
		if (userResponse.ContainsKey ("location") && 
		    userResponse["location"] is Hashtable && 
		    ((Hashtable)userResponse["location"]).ContainsKey("name") && 
		    ((Hashtable)userResponse["location"])["name"] is string)
		{
			socialUser.Location = (string)((Hashtable)userResponse["location"])["name"];
		}

		if (userResponse.ContainsKey ("location") && 
		    userResponse["location"] is Hashtable && 
		    ((Hashtable)userResponse["location"]).ContainsKey("id") && 
		    ((Hashtable)userResponse["location"])["id"] is string)
		{
			socialUser.LocationId = (string)((Hashtable)userResponse["location"])["id"];
		}


		if (requestUserDataSucceededEvent != null)
		{
			requestUserDataSucceededEvent(socialUser);
		}
	}
	
	void OnRetrieveFriendsInfo(string response)
	{
		// Kept as object because the reply may be either an error object or an array of friends.
		object parsedResponse = MiniJSON.jsonDecode (response);
		
		if (parsedResponse is Hashtable && ((Hashtable)parsedResponse).ContainsKey("error"))
		{
			Hashtable responseHash = (Hashtable)parsedResponse;
			if (responseHash["error"] is Hashtable && ((Hashtable)responseHash["error"]).ContainsKey("message"))
			{
				requestFailed ((string)((Hashtable)responseHash["error"])["message"]);
			} else {
				requestFailed ("Couldn't retrieve user friends list...");
			}
			return;
		} else if (parsedResponse is ArrayList) {
			
			ArrayList friendsList = (ArrayList)parsedResponse;

			List<SocialUserFriend> friendsArray = new List<SocialUserFriend>();
			
			// The foreach casts each array element to Hashtable.
			foreach(Hashtable friendHash in friendsList) {
				SocialUserFriend socialFriend = new SocialUserFriend();
				
				// Converted with ToString and no type check, so a numeric uid decoded as 42
				// becomes "42".
				if (friendHash.ContainsKey ("uid"))
				{
					socialFriend.Id = friendHash["uid"].ToString();
				}
				
				if (friendHash.ContainsKey ("name") && friendHash["name"] is string)
				{
					socialFriend.Name = (string)friendHash["name"];
				}
				
				if (friendHash.ContainsKey ("pic_small") && friendHash["pic_small"] is string)
				{
					socialFriend.Picture = (string)friendHash["pic_small"];
				}
				
				friendsArray.Add (socialFriend);
			}
			
			if (requestUserFriendsSucceededEvent != null)
			{
				// Fires even for an empty array, and keeps the order of the reply.
				requestUserFriendsSucceededEvent(friendsArray.ToArray());
			}
		} else {
			// Any other shape is a failure, including the null returned for text MiniJSON cannot
			// decode.
			requestFailed ("Couldn't retrieve user friends list...");
		}
	}

	void OnRetrieveUserInfoError(string error)
	{
		Debug.Log("OnRetrieveUserInfoError: " + error);
		// The plugin's error text is only logged, and listeners receive the generic message.
		requestFailed ("Couldn't retrieve user info...");
	}
}

public class SocialUserData
{
	private const string SocialUser = "SocialUser";
	
	public string Id;
	public string Name;
	public string Gender;
	public string Username;
	public System.DateTime Birthday;
	public string Email;
	public string Location;
	public string LocationId;
	public string Picture;
	
	public SocialUserData ()
	{
	}

	/// <summary>
	/// Appends a size query, so "p.jpg" becomes "p.jpg?sz=128". A null or empty Picture yields an
	/// empty string.
	/// </summary>
	public string Picture128
	{
		get
		{
			if (!String.IsNullOrEmpty(Picture))
			{
				return Picture + "?sz=128";
			}
			return String.Empty;
		}
	}
	
	/// <summary>
	/// Each field is stored under its own SocialUser_ key. Birthday is written as text in the
	/// current culture's format, and Load reads it back with DateTime.Parse.
	/// </summary>
	public void Save()
	{
		PlayerPrefs.SetString ("SocialUser_Id", Id);
		PlayerPrefs.SetString ("SocialUser_Name", Name);
		PlayerPrefs.SetString ("SocialUser_Gender", Gender);
		PlayerPrefs.SetString ("SocialUser_Username", Username);
		PlayerPrefs.SetString ("SocialUser_Birthday", Birthday.ToString());
		PlayerPrefs.SetString ("SocialUser_Email", Email);
		PlayerPrefs.SetString ("SocialUser_Location", Location);
		PlayerPrefs.SetString ("SocialUser_LocationId", LocationId);
		PlayerPrefs.SetString ("SocialUser_Picture", Picture);
	}
	
	/// <summary>
	/// Keys that are missing load as empty strings, and Birthday keeps its current value when no
	/// text was saved.
	/// </summary>
	public void Load()
	{
		Id = PlayerPrefs.GetString ("SocialUser_Id", String.Empty);
		Name = PlayerPrefs.GetString ("SocialUser_Name", String.Empty);
		Gender = PlayerPrefs.GetString ("SocialUser_Gender", String.Empty);
		Username = PlayerPrefs.GetString ("SocialUser_Username", String.Empty);
		string birthday = PlayerPrefs.GetString ("SocialUser_Birthday", String.Empty);
		if (birthday != String.Empty)
		{
			Birthday = DateTime.Parse (birthday);
		}
		Email = PlayerPrefs.GetString ("SocialUser_Email", String.Empty);
		Location = PlayerPrefs.GetString ("SocialUser_Location", String.Empty);
		LocationId = PlayerPrefs.GetString ("SocialUser_LocationId", String.Empty);
		Picture = PlayerPrefs.GetString ("SocialUser_Picture", String.Empty);
	}
}

public class SocialUserFriend
{
	public string Id;
	public string Picture;
	public string Name;

	public SocialUserFriend ()
	{
	}

	/// <summary>
	/// Follows the same rule as SocialUserData.Picture128.
	/// </summary>
	public string Picture128
	{
		get
		{
			if (!String.IsNullOrEmpty(Picture))
			{
				return Picture + "?sz=128";
			}
			return String.Empty;
		}
	}
}
