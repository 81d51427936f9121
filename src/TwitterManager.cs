/*
 * Bridges Unity code to an Android Java class for Twitter sign-in and status updates, following
 * the same pattern as the Facebook bridge but with no JSON parsing. Static methods forward to a
 * Java class kept in a static field that Awake sets, so calls made before that are skipped and
 * IsLoggedIn returns false. Public instance methods receive outcomes, log them and raise the
 * matching static event when it has subscribers.
 */
using UnityEngine;
using System;

public class TwitterManager : MonoBehaviour
{
    private static AndroidJavaClass plugin;

    // Events
    public static event Action loginDidSucceedEvent;
    public static event Action<string> loginDidFailEvent;
    public static event Action requestSucceededEvent;
    public static event Action<string> requestFailedEvent;

    void Awake()
    {
        DontDestroyOnLoad(this);
        name = this.GetType().ToString();

        // Each Awake replaces the shared class handle that every static method uses.
        plugin = new AndroidJavaClass("com.telvenia.social.TwitterPluginActivity");
    }

    // Initializer
    public static void Init(String consumerKey, String consumerSecret)
    {
        if (plugin != null)
        {
            plugin.CallStatic("Init", consumerKey, consumerSecret);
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
            return plugin.CallStatic<bool>("IsLoggedIn");
        }
        return false;
    }
    // Update status
    public static void UpdateStatus(String status)
    {
        if (plugin != null)
        {
            // The status is wrapped in a one-element string array rather than passed as a lone
            // string.
            plugin.CallStatic("UpdateStatus", new String[] {status});
        }
    }

    public void loginDidSucceed()
    {
        Debug.Log("Login succeded...");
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
    /// Takes no argument, so success is reported without inspecting any reply.
    /// </summary>
    public void requestSucceeded()
    {
        Debug.Log("Request succeded...");
        if (requestSucceededEvent != null)
        {
            requestSucceededEvent();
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
}
