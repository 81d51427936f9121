/*
 * Bridges Unity code to an Android Java class for Facebook sign-in, posting and data requests, and
 * turns the replies into C# events. Static methods forward calls to the Java class held in a
 * shared static field, which only Awake sets, so until an instance has woken they do nothing and
 * IsLoggedIn returns false. Replies come back through the public instance methods, which log,
 * parse JSON replies with MiniJSON into Hashtable or ArrayList trees, and raise the matching
 * static event if anyone has subscribed. The data request handlers report their failures through
 * requestFailed and its event.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class FacebookManager : MonoBehaviour
{
    /// <summary>
    /// Shared by every static method; null until Awake runs, and replaced by each later Awake.
    /// </summary>
    private static AndroidJavaClass plugin;

    // Events
    public static event Action loginDidSucceedEvent;
    public static event Action<string> loginDidFailEvent;
    public static event Action requestSucceededEvent;
    public static event Action<string> requestFailedEvent;
    /// <summary>
    /// Raised with a SocialUserData whose fields stay unset when the reply lacks them or holds a
    /// non-string value.
    /// </summary>
    public static event Action<SocialUserData> requestUserDataSucceededEvent;
    /// <summary>
    /// Raised with one SocialUserFriend per array entry; an empty reply array gives an empty array.
    /// </summary>
    public static event Action<SocialUserFriend[]> requestUserFriendsSucceededEvent;

    void Awake()
    {
        // Keeps this object across scene loads so its reply-handling methods stay reachable after
        // a scene change.
        DontDestroyOnLoad(this);
        // Names the GameObject after the class, "FacebookManager", giving it a fixed name however
        // it was created in the scene.
        name = this.GetType().ToString();

        plugin = new AndroidJavaClass("com.telvenia.social.FacebookPluginActivity");
    }

    // Initializer
    public static void Init(String appID)
    {
        Debug.Log("Facebook Init...");
        Debug.Log("Plugin: " + plugin);
        // When Awake has not run yet the call is silently skipped, as in every static method here.
        if (plugin != null)
        {
            plugin.CallStatic("Init", appID);
        }
    }

    // Login
    public static void Login()
    {
        if (plugin != null)
        {
            plugin.CallStatic("Login");
        }
    }
    // Logout
    public static void Logout()
    {
        if (plugin != null)
        {
            plugin.CallStatic("Logout");
        }
    }
    // Check status
    public static bool IsLoggedIn()
    {
        if (plugin != null)
        {
            // The Java side is asked each time; nothing is cached on the C# side.
            return plugin.CallStatic<bool>("IsLoggedIn");
        }
        return false;
    }

    // Request user info
    public static void RetrieveUserInfo()
    {
        if (plugin != null)
        {
            plugin.CallStatic("RetrieveUserBasicInfo");
        }
    }

    // Post for user
    public static void PostMessage(String msg, String caption, String description, String name, String picture, String link)
    {
        if (plugin != null)
        {
            // The six strings are passed positionally in the parameter order; none is checked or
            // defaulted here.
            plugin.CallStatic("PostMessage", msg, caption, description, name, picture, link);
        }
    }

    // Request user friends
    public static void RetrieveUserFriends()
    {
        if (plugin != null)
        {
            plugin.CallStatic("RetrieveUserFriends");
        }
    }

    public void loginDidSucceed()
    {
        Debug.Log("Login succeded...");
        // The event is null when nobody has subscribed, hence the check before invoking it.
        if (loginDidSucceedEvent != null)
        {
            loginDidSucceedEvent();
        }
    }

    public void loginDidFail(string error)
    {
        Debug.Log("Login failed: " + error);
        if (loginDidFailEvent != null)
        {
            loginDidFailEvent(error);
        }
    }

    /// <summary>
    /// A reply counts as success when it decodes to a JSON object without an error key, or to the
    /// literal true; an object with an error key is a failure. Any other decoded value, such as
    /// false or an array, raises neither event.
    /// </summary>
    public void requestSucceeded(string response)
    {
        Debug.Log(response);
        object obj = MiniJSON.jsonDecode(response);
        Debug.Log(obj);
        
        if (obj is Hashtable)
        {
	        Hashtable data = (Hashtable)obj;
            if (data != null && !data.ContainsKey("error"))
            {
                Debug.Log("Request succeded...");
                if (requestSucceededEvent != null)
                {
                    requestSucceededEvent();
                }
            }
            else
            {
                // Fallback used when the error entry is not an object or has no string message.
                string errorMsg = "Unknown error!";
                if (data != null && data["error"] != null && data["error"] is Hashtable)
                {
                    if (((Hashtable)data["error"]).ContainsKey("message") && ((Hashtable)data["error"])["message"] is string)
                    {
                        // For {"error":{"message":"Invalid token"}} the reported text is "Invalid
                        // token".
                        errorMsg = (string)((Hashtable)data["error"])["message"];
                    }
                }
                Debug.Log("Request failed: " + errorMsg);
                if (requestFailedEvent != null)
                {
                    requestFailedEvent(errorMsg);
                }
            }
        } 
        else if (obj is bool && (bool)obj)
        {
            Debug.Log("Request succeded...");
            if (requestSucceededEvent != null)
            {
                requestSucceededEvent();
            }
        }
    }

    public void requestFailed(string error)
    {
        Debug.Log("Request failed: " + error);
        if (requestFailedEvent != null)
        {
            requestFailedEvent(error);
        }
    }

    /// <summary>
    /// Builds a SocialUserData from the profile JSON, or reports a failure through requestFailed,
    /// which logs and raises requestFailedEvent.
    /// </summary>
    public void requestUserData(string response)
    {
        Debug.Log("--> FacebookMananger.requestUserData");

        // The reply is expected to decode to a JSON object.
        Hashtable data = (Hashtable)MiniJSON.jsonDecode(response);

        // If there's an error
        if (data.ContainsKey("error"))
        {
            // A message is taken when error is an object with a message key; otherwise a fixed
            // text is reported.
            if (data["error"] is Hashtable && ((Hashtable)data["error"]).ContainsKey("message"))
            {
                requestFailed((string)((Hashtable)data["error"])["message"]);
            }
            else
            {
                requestFailed("Couldn't retrieve user info...");
            }
        }
        // Everything OK
        else
        {
            // Each field below is copied only when its key exists and holds a string; otherwise it
            // keeps SocialUserData's default.
            SocialUserData userData = new SocialUserData();
            // Id
            if (data.ContainsKey("id") && data["id"] is string)
            {
                userData.Id = (String)data["id"];
            }
            // Name
            if (data.ContainsKey("name") && data["name"] is string)
            {
                userData.Name = (String)data["name"];
            }
            // Gender
            if (data.ContainsKey("gender") && data["gender"] is string)
            {
                userData.Gender = (String)data["gender"];
            }
            // Username
            if (data.ContainsKey("username") && data["username"] is string)
            {
                userData.Username = (String)data["username"];
            }
            // Birthday
            if (data.ContainsKey("birthday") && data["birthday"] is string)
            {
               // DateTime.Parse reads the text in the invariant culture, month first, whatever the device's culture.
               userData.Birthday = DateTime.Parse((String)data["birthday"], System.Globalization.CultureInfo.InvariantCulture);
            }
            // Email
            if (data.ContainsKey("email") && data["email"] is string)
            {
                userData.Email = (String)data["email"];
            }
            // Location Name
            if (data.ContainsKey("location") && data["location"] is Hashtable && ((Hashtable)data["location"]).ContainsKey("name") && ((Hashtable)data["location"])["name"] is string)
            {
                // Both location values come from the nested object, each checked on its own:
                // "location":{"id":"12","name":"Paris"} sets Location to "Paris" and LocationId to
                // "12".
                userData.Location = (String)((Hashtable)data["location"])["name"];
            }
            // Location ID
            if (data.ContainsKey("location") && data["location"] is Hashtable && ((Hashtable)data["location"]).ContainsKey("id") && ((Hashtable)data["location"])["id"] is string)
            {
                userData.LocationId = (String)((Hashtable)data["location"])["id"];
            }

            if (requestUserDataSucceededEvent != null)
            {
                requestUserDataSucceededEvent(userData);
            }
        }
    }

    /// <summary>
    /// Expects a JSON array of friend objects; an object with an error key, or any other value, is
    /// reported through requestFailed.
    /// </summary>
    public void requestFriendsList(String response)
    {
        object obj = MiniJSON.jsonDecode(response);
        // If there's an error
        if (obj is Hashtable && ((Hashtable)obj).ContainsKey("error"))
        {
            Hashtable data = (Hashtable)obj;
            if (data["error"] is Hashtable && ((Hashtable)data["error"]).ContainsKey("message"))
            {
                requestFailed((string)((Hashtable)data["error"])["message"]);
            }
            else
            {
                requestFailed("Couldn't retrieve user friends list...");
            }
        }
        // Everything OK
        else if (obj is ArrayList)
        {
            ArrayList entries = (ArrayList)obj;
            List<SocialUserFriend> friends = new List<SocialUserFriend>();
            foreach (Hashtable entry in entries)
            {
                SocialUserFriend friend = new SocialUserFriend();

                // Id
                if (entry.ContainsKey("uid"))
                {
                    // ToString accepts uid whatever type it decoded to, so a numeric uid also
                    // becomes text.
                    friend.Id = entry["uid"].ToString();
                }
                // Name
                if (entry.ContainsKey("name") && entry["name"] is string)
                {
                    friend.Name = (String)entry["name"];
                }
                // Picture
                if (entry.ContainsKey("pic_small") && entry["pic_small"] is string)
                {
                    // Only pic_small is read into Picture.
                    friend.Picture = (String)entry["pic_small"];
                }
                friends.Add(friend);
            }
            if (requestUserFriendsSucceededEvent != null)
            {
                // Raised once with all friends, in the order of the reply array.
                requestUserFriendsSucceededEvent(friends.ToArray());
            }
        }
        else
        {
            requestFailed("Couldn't retrieve user friends list...");
        }
    }
}
