using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

// The managers' plugins and events are static and standard output is one, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Does Unity's part for a test: creates the manager, runs its Awake, hands it the plugin's answers
/// by method name, and reads the plugin calls that the stand-in writes to standard output. Every
/// static event of the manager is recorded (its name, with the error text) until Dispose.
/// </summary>
public abstract class ManagerTest<T> : IDisposable where T : new()
{
    private readonly TextWriter console = Console.Out;
    private readonly StringWriter output = new StringWriter();
    private readonly List<(EventInfo, Delegate)> handlers = new List<(EventInfo, Delegate)>();
    protected readonly T Manager = new T();
    protected readonly List<string> Events = new List<string>();
    protected SocialUserData User;
    protected SocialUserFriend[] Friends;

    protected ManagerTest()
    {
        Console.SetOut(output);
        Send("Awake");
        foreach (EventInfo info in typeof(T).GetEvents(BindingFlags.Public | BindingFlags.Static))
        {
            string name = info.Name;
            Delegate handler = info.EventHandlerType == typeof(Action) ? new Action(() => Events.Add(name))
                : info.EventHandlerType == typeof(Action<string>) ? new Action<string>(error => Events.Add(name + ": " + error))
                : info.EventHandlerType == typeof(Action<SocialUserData>) ? new Action<SocialUserData>(data => User = data)
                : new Action<SocialUserFriend[]>(list => Friends = list);
            info.AddEventHandler(null, handler);
            handlers.Add((info, handler));
        }
    }

    protected void Send(string method, params object[] args)
    {
        typeof(T).GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(Manager, args);
    }

    /// <summary>
    /// Sends as Send does, on a device set to the given culture, and puts the culture back after.
    /// </summary>
    protected void SendInCulture(string culture, string method, params object[] args)
    {
        CultureInfo current = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo(culture);
        try
        {
            Send(method, args);
        }
        finally
        {
            CultureInfo.CurrentCulture = current;
        }
    }

    protected string[] PluginCalls(string plugin)
    {
        return output.ToString().Split(Environment.NewLine).Where(line => line.StartsWith(plugin + ".")).ToArray();
    }

    public void Dispose()
    {
        foreach ((EventInfo info, Delegate handler) in handlers)
        {
            info.RemoveEventHandler(null, handler);
        }
        Console.SetOut(console);
    }
}
