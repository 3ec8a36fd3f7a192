/*
 * Abstract IPlugin base that stores the constructor's directory in PluginDir for subclasses. Both
 * IPlugin members are virtual and throw NotImplementedException unless a subclass overrides them.
 */
using System;
using Com.Aldevia.Framework.Plugin.Model;
using System.Windows.Forms;

namespace Com.Aldevia.Framework.Plugin
{
    public abstract class BasePlugin : IPlugin
    {
        protected string PluginDir;

        public BasePlugin(string dir)
        {
            PluginDir = dir;
        }

        public virtual PluginResult Execute(PluginRequest req)
        {
            throw new NotImplementedException();
        }

        public virtual int Type()
        {
            throw new NotImplementedException();
        }
    }
}
