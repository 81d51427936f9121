// Example that does Unity's part for the managers, and no more: it creates the three managers, runs
// each one's Awake, writes a line for each event they raise, and reads lines
// "Receiver Method [argument]" from standard input, calling that method of the manager named
// Receiver as the game or the plugin would. Several arguments are split at '|'.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Example
{
    public static void Main()
    {
        Dictionary<string, MonoBehaviour> receivers = new Dictionary<string, MonoBehaviour>();
        foreach (MonoBehaviour manager in new MonoBehaviour[] { new FacebookManager(), new GooglePlusManager(), new TwitterManager() })
        {
            // Unity calls Awake itself; here it is found by reflection as a non-public instance
            // method and run before the manager's name is read, so the key stored next is whatever
            // name Awake left.
            manager.GetType().GetMethod("Awake", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(manager, null);
            receivers[manager.name] = manager;
        }

        // The events are static, so handlers go on the classes, not the instances; each printed
        // line starts with the class and event name, and error events add the text they carry.
        FacebookManager.loginDidSucceedEvent += () => Say("FacebookManager.loginDidSucceedEvent");
        FacebookManager.loginDidFailEvent += error => Say("FacebookManager.loginDidFailEvent: " + error);
        FacebookManager.requestSucceededEvent += () => Say("FacebookManager.requestSucceededEvent");
        FacebookManager.requestFailedEvent += error => Say("FacebookManager.requestFailedEvent: " + error);
        FacebookManager.requestUserDataSucceededEvent += user => Say("FacebookManager.requestUserDataSucceededEvent: " + Describe(user));
        FacebookManager.requestUserFriendsSucceededEvent += friends => Say("FacebookManager.requestUserFriendsSucceededEvent: " + Describe(friends));
        GooglePlusManager.loginDidSucceedEvent += () => Say("GooglePlusManager.loginDidSucceedEvent");
        GooglePlusManager.loginDidFailEvent += error => Say("GooglePlusManager.loginDidFailEvent: " + error);
        GooglePlusManager.logoutDidSucceedEvent += () => Say("GooglePlusManager.logoutDidSucceedEvent");
        GooglePlusManager.logoutDidFailEvent += error => Say("GooglePlusManager.logoutDidFailEvent: " + error);
        GooglePlusManager.requestUserDataSucceededEvent += user => Say("GooglePlusManager.requestUserDataSucceededEvent: " + Describe(user));
        GooglePlusManager.requestUserFriendsSucceededEvent += friends => Say("GooglePlusManager.requestUserFriendsSucceededEvent: " + Describe(friends));
        GooglePlusManager.requestFailedEvent += error => Say("GooglePlusManager.requestFailedEvent: " + error);
        TwitterManager.loginDidSucceedEvent += () => Say("TwitterManager.loginDidSucceedEvent");
        TwitterManager.loginDidFailEvent += error => Say("TwitterManager.loginDidFailEvent: " + error);
        TwitterManager.requestSucceededEvent += () => Say("TwitterManager.requestSucceededEvent");
        TwitterManager.requestFailedEvent += error => Say("TwitterManager.requestFailedEvent: " + error);

        string line;
        // ReadLine gives null at the end of input, which ends the run; an empty line fails the
        // receiver check and is reported.
        while ((line = Console.ReadLine()) != null)
        {
            // At most three parts, so the argument keeps its spaces: "TwitterManager UpdateStatus
            // hi there" gives the receiver, the method and "hi there".
            string[] words = line.Split(' ', 3);
            MonoBehaviour receiver;
            // A line with no method name, or a receiver that no manager's name matches, is
            // reported and skipped.
            if (words.Length < 2 || !receivers.TryGetValue(words[0], out receiver))
            {
                Say("No receiver: " + line);
                continue;
            }
            // Static and instance methods, public or not, are all searched, so both the game's
            // static calls and the plugin's callbacks can be named.
            MethodInfo method = receiver.GetType().GetMethod(words[1], BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance);
            if (method == null)
            {
                Say("No method: " + line);
                continue;
            }
            string argument = words.Length > 2 ? words[2] : "";
            int count = method.GetParameters().Length;
            // No parameters gives no arguments; one gets the whole argument even if it holds '|';
            // more get the pieces, so "FacebookManager PostMessage a|b|c|d|e|f" passes six
            // strings, and a count that doesn't match throws and is reported below.
            object[] args = count == 0 ? null : count == 1 ? new object[] { argument } : argument.Split('|');
            try
            {
                // Static methods get no target; instance callbacks get the receiver.
                object result = method.Invoke(method.IsStatic ? null : receiver, args);
                // Only non-void methods print a result; void calls show just the events they
                // raise.
                if (method.ReturnType != typeof(void))
                {
                    Say(words[0] + "." + words[1] + " returned " + result);
                }
            }
            catch (Exception e)
            {
                // Unity logs what a call throws and goes on with the next one.
                Say(line + " threw: " + (e.InnerException ?? e).Message);
            }
        }
    }

    private static void Say(string text)
    {
        Console.WriteLine(text);
    }

    private static string Describe(SocialUserData user)
    {
        // The birthday is written year-month-day, so the line reads the same in any culture.
        return "Id=" + user.Id + ", Name=" + user.Name + ", Email=" + user.Email + ", Birthday=" + user.Birthday.ToString("yyyy-MM-dd") + ", Location=" + user.Location;
    }

    private static string Describe(SocialUserFriend[] friends)
    {
        // Friends go on one line separated by "; "; an empty array leaves nothing after the colon.
        return String.Join("; ", friends.Select(friend => "Id=" + friend.Id + ", Name=" + friend.Name + ", Picture128=" + friend.Picture128));
    }
}
