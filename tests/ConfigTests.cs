/*
 * Checks that Config keeps values per section in an ini file whose path may not exist yet when
 * Init is called. A second SetValue replaces the first, sections keep separate values, the default
 * section is Common, and non-ASCII text comes back unchanged.
 */
using System.IO;
using Com.Aldevia.Framework.Common;
using Xunit;

namespace Tests
{
    public class ConfigTests
    {
        [Fact]
        public void SettingsGoToTheIniFileAndComeBack()
        {
            string path = Path.GetTempFileName();
            File.Delete(path);
            Config.Init(path);
            Config.SetValue("Name", "first");
            Config.SetValue("Name", "second");
            Config.SetValue("Name", "other", "Plugin");
            Config.SetValue("Title", "淘宝指数", "Plugin");

            Assert.Equal("second", Config.GetValue("Name"));
            Assert.Equal("second", Config.GetValue("Name", "Common"));
            Assert.Equal("other", Config.GetValue("Name", "Plugin"));
            Assert.Equal("淘宝指数", Config.GetValue("Title", "Plugin"));
            // A missing key reads as an empty string; GetValueWithDefault falls back only then,
            // and gives an empty string when no default is passed.
            Assert.Equal("", Config.GetValue("Missing"));
            Assert.Equal("fallback", Config.GetValueWithDefault("Missing", "fallback"));
            Assert.Equal("second", Config.GetValueWithDefault("Name", "fallback"));
            Assert.Equal("", Config.GetValueWithDefault("Missing"));
            File.Delete(path);
        }
    }
}
