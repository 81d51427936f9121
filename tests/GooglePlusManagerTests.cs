/*
 * Drives GooglePlusManager as its plugin would through the ManagerTest base, checking that sign-in
 * and sign-out reach the plugin, that each login and logout answer raises its event, and that user
 * info and friends are read, with failures reported; SocialUserDataTests checks that a user saved
 * through PlayerPrefs loads back.
 */
using System;
using Xunit;

public class GooglePlusManagerTests : ManagerTest<GooglePlusManager>
{
    private const string Plugin = "com.telvenia.social.googleplusplugin.GPlusActivity";

    [Fact]
    public void SignInAndSignOutReachThePluginAndRaiseTheirEvents()
    {
        GooglePlusManager.Login();
        GooglePlusManager.Logout();
        Send("OnLoginSuccess");
        Send("OnLoginError", "network");
        // A cancel carries no text, so the failure event gets the fixed text "Login Cancelled".
        Send("OnLoginCancel");
        Send("OnLogoutSuccess");
        Send("OnLogoutError", "busy");

        Assert.Equal(new[] { Plugin + ".Login()", Plugin + ".Logout()" }, PluginCalls(Plugin));
        Assert.Equal(new[] { "loginDidSucceedEvent", "loginDidFailEvent: network", "loginDidFailEvent: Login Cancelled", "logoutDidSucceedEvent", "logoutDidFailEvent: busy" }, Events);
    }

    [Fact]
    public void UserInfoAndFriendsAreReadAndErrorsAreReported()
    {
        Send("OnRetrieveUserInfo", """{"id":"7","name":"Ann Lee","gender":"female","username":"ann","birthday":"1990-05-17","email":"ann@example.org","pic_small":"http://example.org/a.jpg","location":{"id":"9","name":"Oslo"}}""");
        // Picture128 is pic_small with ?sz=128 added.
        Send("OnRetrieveFriendsInfo", """[{"uid":100,"name":"Bo","pic_small":"http://example.org/b.jpg"}]""");
        Send("OnRetrieveUserInfo", """{"error":{"message":"expired"}}""");
        // The error text sent here is not passed on; the event carries the fixed message instead.
        Send("OnRetrieveUserInfoError", "timeout");
        // An object rather than an array fails as a friends request.
        Send("OnRetrieveFriendsInfo", """{"data":[]}""");

        Assert.Equal(new[] { "7", "Ann Lee", "female", "ann", "ann@example.org", "http://example.org/a.jpg", "Oslo", "9" },
            new[] { User.Id, User.Name, User.Gender, User.Username, User.Email, User.Picture, User.Location, User.LocationId });
        Assert.Equal(new DateTime(1990, 5, 17), User.Birthday);
        Assert.Equal(new[] { "100", "Bo", "http://example.org/b.jpg?sz=128" }, new[] { Friends[0].Id, Friends[0].Name, Friends[0].Picture128 });
        Assert.Equal(new[] { "requestFailedEvent: expired", "requestFailedEvent: Couldn't retrieve user info...", "requestFailedEvent: Couldn't retrieve user friends list..." }, Events);

        // A month-first birthday reads the same on a day-first device.
        SendInCulture("en-GB", "OnRetrieveUserInfo", """{"birthday":"05/17/1990"}""");
        Assert.Equal(new DateTime(1990, 5, 17), User.Birthday);
    }
}

public class SocialUserDataTests
{
    [Fact]
    public void SavedUserLoadsBackWithEveryField()
    {
        SocialUserData loaded = new SocialUserData();
        loaded.Load();
        // With nothing saved under its keys, Load is expected to give an empty string for every
        // text field.
        Assert.Equal(new[] { "", "", "", "", "", "", "", "", "" },
            new[] { loaded.Id, loaded.Name, loaded.Gender, loaded.Username, loaded.Email, loaded.Location, loaded.LocationId, loaded.Picture, loaded.Picture128 });

        SocialUserData user = new SocialUserData { Id = "7", Name = "Ann Lee", Gender = "female", Username = "ann", Birthday = new DateTime(1990, 5, 17), Email = "ann@example.org", Location = "Oslo", LocationId = "9", Picture = "http://example.org/a.jpg" };
        user.Save();
        loaded = new SocialUserData();
        loaded.Load();

        // Strict equivalence compares every public member both ways, so a field left out of Save
        // or Load fails here.
        Assert.Equivalent(user, loaded, strict: true);
        // Picture128 is derived from Picture, not set.
        Assert.Equal("http://example.org/a.jpg?sz=128", loaded.Picture128);
    }
}
