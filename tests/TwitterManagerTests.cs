/*
 * Checks that TwitterManager's status update reaches the plugin as one argument with its spaces
 * kept, and that each answer sent to its callbacks raises the matching event.
 */
using Xunit;

public class TwitterManagerTests : ManagerTest<TwitterManager>
{
    private const string Plugin = "com.telvenia.social.TwitterPluginActivity";

    [Fact]
    public void StatusUpdateReachesThePluginWithOneArgumentAndAnswersRaiseEvents()
    {
        TwitterManager.UpdateStatus("hi there");
        Send("loginDidSucceed");
        Send("requestSucceeded");
        Send("requestFailed", "over capacity");

        Assert.Equal(new[] { Plugin + ".UpdateStatus(hi there)" }, PluginCalls(Plugin));
        Assert.Equal(new[] { "loginDidSucceedEvent", "requestSucceededEvent", "requestFailedEvent: over capacity" }, Events);
    }
}
