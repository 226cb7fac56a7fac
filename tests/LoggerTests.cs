/*
 * Tests the logging framework: filter rules that switch log levels per category, delivery of
 * entries to plugins, and the plugin container's limit of one plugin per type. The static
 * constructor creates a writer first and then registers one shared test plugin, so every writer's
 * entries reach it. Delivered clears that plugin, runs a single write and takes back what arrived.
 */
using System;
using System.Collections.Generic;
using System.IO;
using BrataRen.Framework.Logger;
using BrataRen.Framework.Logger.Plugin;
using Xunit;

public class LoggerTests
{
    static readonly TestPlugin s_plugin = new TestPlugin();

    static LoggerTests()
    {
        // The first writer brings the platform's native plugin into the empty container.
        GGLogger.GetLogWriter("j5");
        GGLogger.GetPluginContainer().AddPlugin(s_plugin);
    }

    /// <summary>The entry the write delivered to the plugins, null when its level is off.</summary>
    static LogFormatter Delivered(Action write)
    {
        // Cleared first so an entry left by an earlier write is not read as this write's.
        s_plugin.Clear();
        write();
        return s_plugin.Pop();
    }

    [Fact]
    public void WriterDeliversTheLevelsTheRuleLeavesOn_InTheFormattersForm()
    {
        LogWriter writer = GGLogger.GetLogWriter("j5.net");
        // For j5.net this turns Debug and Info off; the next rule's wildcard matches the net
        // segment and turns Verbose on.
        GGLogger.SetFilterRule("j5.net.debug|info=0");
        GGLogger.SetFilterRule("j5.*.verbose=1");
        // A rule that does not parse is refused, and not kept for the categories made later.
        Assert.Throws<Exception>(() => GGLogger.SetFilterRule("j5.net.debug=yes"));

        var console = new StringWriter();
        TextWriter original = Console.Out;
        // Console output is captured to check the native backend, and restored in finally so a
        // failed assert leaves other tests writing to the real console.
        Console.SetOut(console);
        LogFormatter warning;
        try
        {
            // Traced through the two rules: Verbose on, Debug and Info off, Warning and Fatal
            // still delivered.
            Assert.Equal(LogLevel.Verbose, Delivered(() => writer.Verbose("v")).logLevel);
            Assert.Null(Delivered(() => writer.Debug("d")));
            Assert.Null(Delivered(() => writer.Info("i")));
            warning = Delivered(() => writer.Warning("w"));
            Assert.Equal(LogLevel.Fatal, Delivered(() => writer.Fatal("f")).logLevel);
        }
        finally
        {
            Console.SetOut(original);
        }

        Assert.Matches(@"^\[FW\] \[\d{4}-\d\d-\d\d \d\d:\d\d:\d\d\] \[Warning\] \[j5\.net\] w$", warning.BuildMessage());
        // The Android player's native backend writes each delivered entry to the device log.
        Assert.Contains("W/j5.net: ", console.ToString());
        Assert.DoesNotContain("D/j5.net", console.ToString());

        // A category created after the rules were set replays them.
        Assert.Equal("late", Delivered(() => GGLogger.GetLogWriter("j5.late").Verbose("late")).message);
    }

    [Fact]
    public void RuleForms()
    {
        Assert.Equal(new Dictionary<LogLevel, bool> { { LogLevel.Debug, false } }, LoggerRuleProcessor.GetAffectedLogLevelsByRule("game.ui.debug=0", "game.ui"));
        Assert.Equal(new Dictionary<LogLevel, bool> { { LogLevel.Info, true }, { LogLevel.Fatal, true } }, LoggerRuleProcessor.GetAffectedLogLevelsByRule("*.info|fatal=true", "any"));
        Assert.Equal(new Dictionary<LogLevel, bool> { { LogLevel.Verbose, true } }, LoggerRuleProcessor.GetAffectedLogLevelsByRule("game.*.verbose=1", "game.ui"));
        // With an empty segment after "game." the wildcard rule affects no level.
        Assert.Empty(LoggerRuleProcessor.GetAffectedLogLevelsByRule("game.*.verbose=1", "game."));
        Assert.Empty(LoggerRuleProcessor.GetAffectedLogLevelsByRule("other.debug=1", "game"));
        // An empty level name after a matched wildcard affects all seven levels, while "game.=1"
        // below is refused.
        Assert.Equal(7, LoggerRuleProcessor.GetAffectedLogLevelsByRule("game.*.=false", "game.ui").Count);

        Assert.Throws<Exception>(() => LoggerRuleProcessor.GetAffectedLogLevelsByRule("game.debug=yes", "game"));
        Assert.Throws<Exception>(() => LoggerRuleProcessor.GetAffectedLogLevelsByRule("game.=1", "game"));
    }

    [Fact]
    public void ContainerRefusesASecondPluginOfOneType()
    {
        var container = new PluginContainer();
        container.AddPlugin(new TestPlugin());

        // The second instance is refused and the first one stays registered.
        Assert.Throws<ArgumentException>(() => container.AddPlugin(new TestPlugin()));
        Assert.True(container.HasPlugin<TestPlugin>());
    }
}
