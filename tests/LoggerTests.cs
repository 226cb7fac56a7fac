using System;
using System.Collections.Generic;
using System.IO;
using BrataRen.Framework.Logger;
using BrataRen.Framework.Logger.Plugin;
using Xunit;

public class LoggerTests
{
    class RecordingPlugin : IPlugin
    {
        public readonly List<LogFormatter> Entries = new List<LogFormatter>();

        public void Write(LogFormatter i_logFormatter)
        {
            if (i_logFormatter.isEnabled)
                Entries.Add(i_logFormatter);
        }
    }

    static readonly RecordingPlugin s_plugin = new RecordingPlugin();

    static LoggerTests()
    {
        // The first writer brings the platform's native plugin into the empty container.
        GGLogger.GetLogWriter("j5");
        GGLogger.GetPluginContainer().AddPlugin(s_plugin);
    }

    [Fact]
    public void WriterDeliversTheLevelsTheRuleLeavesOn_InTheFormattersForm()
    {
        LogWriter writer = GGLogger.GetLogWriter("j5.net");
        GGLogger.SetFilterRule("j5.net.debug|info=0");
        GGLogger.SetFilterRule("j5.*.verbose=1");
        s_plugin.Entries.Clear();

        var console = new StringWriter();
        TextWriter original = Console.Out;
        Console.SetOut(console);
        try
        {
            writer.Verbose("v");
            writer.Debug("d");
            writer.Info("i");
            writer.Warning("w");
            writer.Fatal("f");
        }
        finally
        {
            Console.SetOut(original);
        }

        Assert.Equal(new[] { LogLevel.Verbose, LogLevel.Warning, LogLevel.Fatal }, s_plugin.Entries.ConvertAll(e => e.logLevel));
        string message = s_plugin.Entries[1].BuildMessage();
        Assert.Matches(@"^\[FW\] \[\d{4}-\d\d-\d\d \d\d:\d\d:\d\d\] \[Warning\] \[j5\.net\] w$", message);
        // The Android player's native backend writes each delivered entry to the device log.
        Assert.Contains("W/j5.net: ", console.ToString());
        Assert.DoesNotContain("D/j5.net", console.ToString());

        // A category created after the rules were set replays them.
        GGLogger.GetLogWriter("j5.late").Verbose("late");
        Assert.Equal("late", s_plugin.Entries[s_plugin.Entries.Count - 1].message);
    }

    [Fact]
    public void RuleForms()
    {
        Assert.Equal(new Dictionary<LogLevel, bool> { { LogLevel.Debug, false } }, LoggerRuleProcessor.GetAffectedLogLevelsByRule("game.ui.debug=0", "game.ui"));
        Assert.Equal(new Dictionary<LogLevel, bool> { { LogLevel.Info, true }, { LogLevel.Fatal, true } }, LoggerRuleProcessor.GetAffectedLogLevelsByRule("*.info|fatal=true", "any"));
        Assert.Equal(new Dictionary<LogLevel, bool> { { LogLevel.Verbose, true } }, LoggerRuleProcessor.GetAffectedLogLevelsByRule("game.*.verbose=1", "game.ui"));
        Assert.Empty(LoggerRuleProcessor.GetAffectedLogLevelsByRule("game.*.verbose=1", "game."));
        Assert.Empty(LoggerRuleProcessor.GetAffectedLogLevelsByRule("other.debug=1", "game"));
        Assert.Equal(7, LoggerRuleProcessor.GetAffectedLogLevelsByRule("game.*.=false", "game.ui").Count);

        Assert.Throws<Exception>(() => LoggerRuleProcessor.GetAffectedLogLevelsByRule("game.debug=yes", "game"));
        Assert.Throws<Exception>(() => LoggerRuleProcessor.GetAffectedLogLevelsByRule("game.=1", "game"));
    }

    [Fact]
    public void ContainerRefusesASecondPluginOfOneType()
    {
        var container = new PluginContainer();
        container.AddPlugin(new TestPlugin());

        Assert.Throws<ArgumentException>(() => container.AddPlugin(new TestPlugin()));
        Assert.True(container.HasPlugin<TestPlugin>());
    }
}
