/*
 * Checks the plugin base. A subclass gets the directory passed to the BasePlugin constructor as
 * PluginDir and answers requests through Execute and Type. PluginRequest and PluginResult store
 * values by key and fall back to a default, and BasePlugin on its own throws
 * NotImplementedException from both Execute and Type.
 */
using System;
using System.Windows.Forms;
using Com.Aldevia.Framework.Plugin;
using Com.Aldevia.Framework.Plugin.Model;
using Xunit;

namespace Tests
{
    public class PluginTests
    {
        private class EchoPlugin : BasePlugin
        {
            public EchoPlugin(string dir) : base(dir)
            {
            }

            public override PluginResult Execute(PluginRequest req)
            {
                PluginResult result = new PluginResult();
                // Joining the directory, the request's text and the main form's title shows that
                // all three reach Execute.
                result.Set("echo", PluginDir + ":" + req.Get<string>("text") + ":" + req.MainForm.Text);
                return result;
            }

            public override int Type()
            {
                return 7;
            }
        }

        private class BarePlugin : BasePlugin
        {
            /// <summary>
            /// It overrides nothing, so the calls below reach BasePlugin's own Execute and Type.
            /// </summary>
            public BarePlugin() : base("bare")
            {
            }
        }

        [Fact]
        public void APluginHandlesARequest()
        {
            IPlugin plugin = new EchoPlugin("plugins/echo");
            PluginRequest req = new PluginRequest();
            req.Set("text", "hi");
            req.MainForm = new Form { Text = "main" };
            PluginResult result = plugin.Execute(req);
            Assert.Equal("plugins/echo:hi:main", result.Get<string>("echo"));
            Assert.Equal(7, plugin.Type());
        }

        [Fact]
        public void GetWithADefaultFallsBackForAMissingKey()
        {
            PluginRequest req = new PluginRequest();
            PluginResult result = new PluginResult();
            req.Set("k", "v");
            result.Set("k", "v");
            // Get with a default returns the stored value when the key is present and the default
            // only when it is missing, in the same way for requests and results.
            Assert.Equal("v", req.Get("k", "d"));
            Assert.Equal("d", req.Get("missing", "d"));
            Assert.Equal("v", result.Get("k", "d"));
            Assert.Equal("d", result.Get("missing", "d"));
        }

        [Fact]
        public void BasePluginLeavesExecuteAndTypeToSubclasses()
        {
            IPlugin plugin = new BarePlugin();
            Assert.Throws<NotImplementedException>(() => plugin.Execute(new PluginRequest()));
            Assert.Throws<NotImplementedException>(() => plugin.Type());
        }
    }
}
