namespace Com.Aldevia.Framework.Plugin.Util
{
    public class StringHelper
    {
        /// <summary>
        /// Joins the items in order with the separator between them.
        /// </summary>
        public static string Join(string[] items, string separator)
        {
            return string.Join(separator, items);
        }
    }
}
