/*
 * Drives FacebookManager as its plugin would, through the ManagerTest base: static calls must show
 * up as plugin lines on standard output, and answers sent to the callback methods must be parsed
 * and raised as the expected events, user data and friend lists.
 */
using System;
using Xunit;

public class FacebookManagerTests : ManagerTest<FacebookManager>
{
    /// <summary>
    /// AndroidJavaClass writes each plugin call prefixed with this class name, which is how
    /// PluginCalls picks them out.
    /// </summary>
    private const string Plugin = "com.telvenia.social.FacebookPluginActivity";

    [Fact]
    public void SignInReachesThePluginAndRaisesItsEvents()
    {
        FacebookManager.Init("1234");
        FacebookManager.Login();
        Send("loginDidSucceed");
        Send("loginDidFail", "denied");

        // Arguments are joined with ", ", so Init's one argument shows as (1234) and Login's none
        // as ().
        Assert.Equal(new[] { Plugin + ".Init(1234)", Plugin + ".Login()" }, PluginCalls(Plugin));
        Assert.Equal(new[] { "loginDidSucceedEvent", "loginDidFailEvent: denied" }, Events);
    }

    [Fact]
    public void UserInfoIsReadIntoSocialUserDataAndErrorsAreReported()
    {
        Send("requestUserData", """{"id":"7","name":"Ann Lee","gender":"female","username":"ann","birthday":"1990-05-17","email":"ann@example.org","location":{"id":"9","name":"Oslo"}}""");
        // Failures don't touch User, so it keeps the first answer; an error with a message reports
        // that message, one without gives fixed text.
        Send("requestUserData", """{"error":{"message":"expired"}}""");
        Send("requestUserData", """{"error":{}}""");

        Assert.Equal(new[] { "7", "Ann Lee", "female", "ann", "ann@example.org", "Oslo", "9" },
            new[] { User.Id, User.Name, User.Gender, User.Username, User.Email, User.Location, User.LocationId });
        Assert.Equal(new DateTime(1990, 5, 17), User.Birthday);
        Assert.Equal(new[] { "requestFailedEvent: expired", "requestFailedEvent: Couldn't retrieve user info..." }, Events);

        // The service sends month-first birthdays, which a day-first device must read the same.
        SendInCulture("en-GB", "requestUserData", """{"birthday":"05/17/1990"}""");
        Assert.Equal(new DateTime(1990, 5, 17), User.Birthday);
    }

    [Fact]
    public void PostReachesThePluginAndItsAnswerRaisesSuccessOrFailure()
    {
        FacebookManager.PostMessage("hello", "caption", "description", "name", "http://example.org/p.jpg", "http://example.org");
        // Six answers give four events: an object without error and true succeed, an error message
        // is reported, an error that is only a string gives fixed text, and false and an array
        // raise nothing.
        foreach (string response in new[] { """{"id":"1"}""", "true", """{"error":{"message":"spam"}}""", """{"error":"spam"}""", "false", "[1]" })
        {
            Send("requestSucceeded", response);
        }

        Assert.Equal(new[] { Plugin + ".PostMessage(hello, caption, description, name, http://example.org/p.jpg, http://example.org)" }, PluginCalls(Plugin));
        Assert.Equal(new[] { "requestSucceededEvent", "requestSucceededEvent", "requestFailedEvent: spam", "requestFailedEvent: Unknown error!" }, Events);
    }

    [Fact]
    public void FriendsListMakesOneFriendPerEntryAndOtherShapesFail()
    {
        // A numeric uid reads back as the text "100", and an entry with only a uid still makes a
        // friend.
        Send("requestFriendsList", """[{"uid":100,"name":"Bo","pic_small":"http://example.org/b.jpg"},{"uid":"abc"}]""");
        Send("requestFriendsList", """{"error":{"message":"private"}}""");
        // An object rather than an array fails, and Friends keeps the earlier two.
        Send("requestFriendsList", """{"data":[]}""");

        Assert.Equal(2, Friends.Length);
        Assert.Equal(new[] { "100", "Bo", "http://example.org/b.jpg" }, new[] { Friends[0].Id, Friends[0].Name, Friends[0].Picture });
        Assert.Equal("abc", Friends[1].Id);
        Assert.Equal(new[] { "requestFailedEvent: private", "requestFailedEvent: Couldn't retrieve user friends list..." }, Events);
    }
}
