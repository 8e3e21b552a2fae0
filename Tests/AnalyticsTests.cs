/*
 * Runs the default skirmish for 400 frames with logs written to a fresh temporary directory, then
 * presses Escape. It checks the damage, raw input and summary logs, and checks that MainMenu was
 * loaded. A second test checks that InputMonitor destroys its target and then itself once both
 * monitored keys are held.
 */
using System.IO;
using UnityEngine;
using Xunit;

[Collection("Scene")]
public class AnalyticsTests
{
    [Fact]
    public void SkirmishDamageAndInputAreLoggedAndEscapeWritesTheSummary()
    {
        Scene.Clear();
        Host.BuildScene();
        AnalyticsMaster master = (AnalyticsMaster)Object.FindObjectOfType(typeof(AnalyticsMaster));
        // A new GUID directory for each run keeps one run from reading another run's logs.
        master.logDirectory = Path.Combine(Path.GetTempPath(), "logs-" + System.Guid.NewGuid());
        string[] events = Host.DefaultEvents.Split(' ');
        for (int frame = 1; frame <= 400; frame++)
        {
            foreach (string e in events) Host.Feed(e, frame);
            Scene.Step();
        }
        // The level list is emptied so the assertion below sees only the load that Escape causes.
        Application.loadedLevels.Clear();
        Input.Press(KeyCode.Escape);
        Scene.Step();
        Input.Release(KeyCode.Escape);

        string dir = master.logDirectory + "//";
        // Expects a line of the form time:unit name:number:Team2:damaged by:1 for one of the two
        // enemies.
        Assert.Matches(@"\n[0-9.]+:Enemy\d:\d+:Team2:damaged by:1", File.ReadAllText(dir + master.damageLog));
        Assert.Contains(":LMB:down", File.ReadAllText(dir + master.rawInputLog));
        string summary = File.ReadAllText(dir + master.summaryLog);
        Assert.Contains("Total Game Time: ", summary);
        Assert.Contains("Player0:Team1:", summary);
        Assert.Equal(new[] { "MainMenu" }, Application.loadedLevels);
    }

    [Fact]
    public void InputMonitorActsOnItsTargetsAtTheKeyCountLimit()
    {
        Scene.Clear();
        GameObject target = new GameObject("target");
        InputMonitor monitor = new GameObject("monitor").AddComponent<InputMonitor>();
        monitor.monitoredKeys = new[] { KeyCode.W, KeyCode.A };
        monitor.keyCountLimit = 2;
        monitor.targetObjects = new[] { target };
        monitor.destroyMode = true;
        monitor.destroyMonitorOnTrigger = true;
        Input.Press(KeyCode.W);
        Scene.Step();
        // With one of the two monitored keys held, keyCountLimit 2 is not yet reached.
        Assert.True(target != null);
        Input.Press(KeyCode.A);
        Scene.Step();
        Input.Release(KeyCode.W);
        Input.Release(KeyCode.A);
        // With both keys held the limit is reached. Unity's == makes a destroyed object compare
        // equal to null.
        Assert.True(target == null);
        Assert.True(monitor == null);
    }
}
