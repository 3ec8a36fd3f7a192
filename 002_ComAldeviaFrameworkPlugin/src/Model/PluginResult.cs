/*
 * Holds a plugin's string-keyed output values. Set writes into Data, and Get casts them back, or
 * returns default(T) when the key is absent.
 */
using System.Collections.Generic;

namespace Com.Aldevia.Framework.Plugin.Model
{
    public class PluginResult
    {
        public IDictionary<string, object> Data { get; set; }
        public PluginResult()
        {
            this.Data = new Dictionary<string, object>();
        }
        public T Get<T>(string k)
        {
            if (this.Data.ContainsKey(k))
            {
                // The cast throws InvalidCastException if the stored value is not a T.
                return (T)this.Data[k];
            }
            return default(T);
        }
        public T Get<T>(string k, T defaultValue)
        {
            var v = this.Get<T>(k);
            if (null == v)
            {
                return defaultValue;
            }
            return v;
        }
        public void Set(string k, object value)
        {
            // The indexer overwrites an existing key instead of throwing on a duplicate.
            this.Data[k] = value;
        }
    }
}
