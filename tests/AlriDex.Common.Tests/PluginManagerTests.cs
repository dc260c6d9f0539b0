using System;
using AlriDex.Common;
using Xunit;

namespace AlriDex.Common.Tests
{
    /// <summary>テスト用プラグイン：メイン画面のライセンスチェックを拒否する</summary>
    public class VetoPlugin : PluginBase
    {
        public bool CanMainWindow_CheckLisence(object window) { return false; }

        public bool CanBroken_Check(object window) { throw new InvalidOperationException(); }
    }

    public class PluginManagerTests
    {
        [Theory]
        [InlineData("CanMainWindow_CheckLisence", false)] // プラグインが拒否
        [InlineData("CanNobody_Answers", true)]           // 答えるプラグインがない
        [InlineData("CanBroken_Check", true)]             // プラグインが例外
        public void CallCanExecute_AsksLoadedPlugins(string method, bool expected)
        {
            var manager = new PluginManager(nameof(CallCanExecute_AsksLoadedPlugins) + method);
            manager.LoadPluginAssembly(typeof(VetoPlugin).Assembly.Location);

            Assert.Contains(manager.Plugins.Keys, t => t.Name == nameof(VetoPlugin));
            Assert.Equal(expected, manager.CallCanExecute(method, new object()));
        }

        [Fact]
        public void CallCanExecute_WithoutPlugins_IsTrue()
        {
            var manager = new PluginManager(nameof(CallCanExecute_WithoutPlugins_IsTrue));
            manager.LoadPluginAssembly("/nonexistent/plugin.dll");

            Assert.Empty(manager.Plugins);
            Assert.True(manager.CallCanExecute("CanMainWindow_CheckLisence", new object()));
        }
    }
}
