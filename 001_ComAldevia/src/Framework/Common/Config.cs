/*
 * Stores and reads string settings in an INI-style file through the Win32 profile-string
 * functions, sending every call to the one path held in sPath. Init must run first to set that
 * path, and the overloads without a section use the "Common" section.
 */
using System.Text;
using System.Runtime.InteropServices;

namespace Com.Aldevia.Framework.Common
{
    //用于记录系统运行配置 
    public class Config
    {
        /// <summary>
        /// Shared by all reads and writes, and null until Init is called.
        /// </summary>
        private static string sPath = null;
        // 写
        [DllImport("kernel32")]
        private static extern long WritePrivateProfileString(string section, string key, string val, string filePath);
        // 读
        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string section, string key, string def, System.Text.StringBuilder retVal, int size, string filePath);
        // 初始化路径
        public static void Init(string path)
        {
            sPath = path;
        }
        // 增加或编辑一个key-value
        public static void SetValue(string key, string value, string section)
        {
            WritePrivateProfileString(section, key, value, sPath);
        }
        public static void SetValue(string key,string value){
            SetValue(key, value, "Common");
        }
        // 读取一个key-value
        public static string GetValue(string key, string section)
        {
            System.Text.StringBuilder temp = new System.Text.StringBuilder(4000);
            // Values longer than the 4000-character buffer come back truncated, and a missing key
            // or section yields the empty default.
            GetPrivateProfileString(section, key, "", temp, 4000, sPath);
            return temp.ToString();
        }

        // 读取一个key-value
        public static string GetValue(string key)
        {
            return GetValue(key, "Common");
        }

        public static string GetValueWithDefault(string key, string defValue = null, string section = "Common")
        {
            string val = GetValue(key, section);
            // With no default given, the raw value is returned, so a missing key still gives "".
            if (defValue == null) return val;
            if (val == null || val == "") return defValue;
            return val;
        }
    }
}
