/*
 * Carries the host Form and a string-keyed bag of values into a plugin call. Set stores values in
 * Data, and the Get overloads cast them back to the caller's type.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace Com.Aldevia.Framework.Plugin.Model
{
    public class PluginRequest
    {
        public Form MainForm { get; set; }
        public IDictionary<string, object> Data { get; set; }
        public PluginRequest()
        {
            this.Data = new Dictionary<string, object>();
        }
        public T Get<T>(string k)
        {
            if (this.Data.ContainsKey(k))
            {
                return (T)this.Data[k];
            }
            return default(T);
        }
        public T Get<T>(string k, T defaultValue)
        {
            var v = this.Get<T>(k);
            // A stored null also yields defaultValue. For a non-nullable value type v is never
            // null, so a missing key returns default(T), such as 0 for int.
            if (null == v)
            {
                return defaultValue;
            }
            return v;
        }
        public void Set(string k, object value)
        {
            this.Data[k] = value;
        }
    }
}
