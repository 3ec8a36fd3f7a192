/*
 * Runs one custom field from the command line. It loads settings, parses the key=value arguments
 * into the item and ps maps, and passes them with the field name to a plugin that calls the
 * matching static method of Main by reflection. The call runs on a thread pool thread under a
 * progress dialog, and the value is shown in a message box once that dialog has closed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Com.Aldevia.Framework.Common;
using Com.Aldevia.Framework.Plugin;
using Com.Aldevia.Framework.Plugin.Model;
using Com.Aldevia.Framework.Plugin.UI;
using Com.Aldevia.Framework.Plugin.Util;
using Com.Aldevia.TaobaoIndex.CustomField;

namespace Example
{
    // Calls the custom field that the request names, as the index program does.
    public class CustomFieldPlugin : BasePlugin
    {
        public CustomFieldPlugin(string dir) : base(dir)
        {
        }

        public override PluginResult Execute(PluginRequest req)
        {
            // The field name must match a public static method of Main that takes the item and ps
            // maps; for any other name GetMethod returns null and Invoke on it throws.
            object value = typeof(Main).GetMethod(req.Get<string>("field")).Invoke(null, new object[] { req.Get<object>("item"), req.Get<object>("ps") });
            PluginResult result = new PluginResult();
            result.Set("value", value);
            return result;
        }

        public override int Type()
        {
            return 1;
        }
    }

    public class Program
    {
        // Example.exe FIELD key=value ...; a key ending in ".index" holds comma-separated numbers.
        [STAThread]
        public static void Main(string[] args)
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            // Init comes first so that the name read next comes from Example.ini, or is "Example"
            // when the file has no Name; SOFT_INFO is set before any dialog opens, since the
            // dialog titles come from it.
            Config.Init(Path.Combine(dir, "Example.ini"));
            PluginFactory.SOFT_INFO = new SoftInfo { Name = Config.GetValueWithDefault("Name", "Example") };

            IDictionary<string, object> item = new Dictionary<string, object>();
            IDictionary<string, string> ps = new Dictionary<string, string>();
            foreach (string pair in args.Skip(1))
            {
                // Each pair must contain '='; with none, eq is -1 and Substring(0, -1) throws.
                // Only the first '=' splits, so "a=b=c" gives key a and value b=c.
                int eq = pair.IndexOf('=');
                string key = pair.Substring(0, eq), value = pair.Substring(eq + 1);
                if (key.EndsWith(".index"))
                {
                    // "search.index=100,500,501" becomes the int array {100, 500, 501} and goes
                    // only into item; a part that is not a number makes int.Parse throw.
                    item[key] = value.Split(',').Select(int.Parse).ToArray();
                    continue;
                }
                // Other values go into both maps as strings; a repeated key keeps its last value.
                item[key] = value;
                ps[key] = value;
            }
            PluginRequest req = new PluginRequest();
            req.Set("field", args[0]);
            req.Set("item", item);
            req.Set("ps", ps);

            IPlugin plugin = new CustomFieldPlugin(dir);
            PluginResult result = null;
            // ShowDialog returns only after the form closes itself, which happens after the
            // callback has assigned result, so result is set when it is read below.
            new DynmaicProgressForm((f, arg) => result = plugin.Execute((PluginRequest)arg), req).ShowDialog();
            object shown = result.Get<object>("value");
            UIHelper.ShowMessage(shown == null ? "null" : shown.ToString());
        }
    }
}
