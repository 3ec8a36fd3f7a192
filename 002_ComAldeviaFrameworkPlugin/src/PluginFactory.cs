using Com.Aldevia.Framework.Plugin.Model;

namespace Com.Aldevia.Framework.Plugin
{
    public class PluginFactory
    {
        /// <summary>
        /// The host's software info; the host assigns it before the first dialog.
        /// </summary>
        public static SoftInfo SOFT_INFO = null;
    }
}
