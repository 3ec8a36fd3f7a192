/*
 * Contract for plugins: Execute maps a PluginRequest to a PluginResult.
 */
using System;
using Com.Aldevia.Framework.Plugin.Model;

namespace Com.Aldevia.Framework.Plugin
{
    public interface IPlugin
    {
        PluginResult Execute(PluginRequest req);
        int Type();
    }
}
