/*
 * Computes derived index fields for one item: each public static method takes the item's values
 * and a parameter map and returns a number, or null when the needed data is absent. Most methods
 * average the last ps["day"] entries of an int array stored under "search.index" or "trade.index".
 * Each rounds that average to two decimals by formatting and reparsing it. The competition rates
 * divide by a count from the item and turn any exception into 0.0, while the conversion, average
 * and sex methods let exceptions reach the caller.
 */
using System;
using System.Collections.Generic;
using Com.Aldevia.Framework.Common;

namespace Com.Aldevia.TaobaoIndex.CustomField
{
    /**
     * 自定义字段要求
     * 1.全局静态方法
     * 2.该方法除了返回自定义字段值外，不能执行其他依赖环境的操作（类文件系统，如日志记录，文件零时缓存等功能）
     * 3.自定义字段方法格式约定如下:
     * 		方法返回值：object
     * 		方法参数列表：item(类型：IDictionary<string, object>)，ps(类型：IDictionary<string, string>)
     * 
     */
    public class Main
    {
        #region 竞争指数
        public static object GetCompetionRate(IDictionary<string, object> item, IDictionary<string, string> ps)
        {
            try
            {
                // A missing or non-numeric "day" or "a1", a wrong array type, or a day larger than
                // the array throws and ends in the catch returning 0.0.
                int day = int.Parse(ps["day"]);
                int c_value = int.Parse(item["a1"].ToString());
                if (c_value <= 0) return 0.0;
                int[] s_ind = (int[])item["search.index"];
                // A stored null array yields null, unlike the other failures, which yield 0.0.
                if (s_ind == null) return null;
                int total = 0; int len = s_ind.Length;
                // Walks backward from the last element, so the newest day entries are summed; for
                // example, [5,100,200,300] with day 3 sums 600.
                for (int i = 0; i < day; i++)
                {
                    total += s_ind[len - 1 - i];
                }
                double avg = double.Parse((total / (day * 1.0)).ToString("0.00"));
                // Example: an average of 200.00 and an a1 of 50 give 200*100/50 = 400.000, rounded
                // to three decimals.
                return double.Parse(((avg * 100) / c_value).ToString("0.000"));
            }
            catch (Exception)
            {
                return 0.0;
            }
        }
        #endregion
        #region Tmall竞争指数
        public static object GetCompetionRateForTMall(IDictionary<string, object> item, IDictionary<string, string> ps)
        {
            try
            {
                int day = int.Parse(ps["day"]);
                // Same calculation as GetCompetionRate, but divided by "a011".
                int c_value = int.Parse(item["a011"].ToString());
                if (c_value <= 0) return 0.0;
                int[] s_ind = (int[])item["search.index"];
                if (s_ind == null) return null;
                int total = 0; int len = s_ind.Length;
                for (int i = 0; i < day; i++)
                {
                    total += s_ind[len - 1 - i];
                }
                double avg = double.Parse((total / (day * 1.0)).ToString("0.00"));
                return double.Parse(((avg * 100) / c_value).ToString("0.000"));
            }
            catch (Exception)
            {
                return 0.0;
            }
        }
        #endregion
        #region Tmall+淘宝竞争指数
        public static object GetCompetionRateForTotal(IDictionary<string, object> item, IDictionary<string, string> ps)
        {
            try
            {
                int day = int.Parse(ps["day"]);
                int c_value1 = int.Parse(item["a011"].ToString());
                int c_value2 = int.Parse(item["a1"].ToString());
                // The divisor is the sum of both counts, for example a011 30 plus a1 20 gives 50,
                // and only a non-positive sum returns 0.0.
                c_value1 = c_value1 + c_value2;
                if (c_value1 <= 0) return 0.0;
                int[] s_ind = (int[])item["search.index"];
                if (s_ind == null) return null;
                int total = 0; int len = s_ind.Length;
                for (int i = 0; i < day; i++)
                {
                    total += s_ind[len - 1 - i];
                }
                double avg = double.Parse((total / (day * 1.0)).ToString("0.00"));
                return double.Parse(((avg * 100) / c_value1).ToString("0.000"));
            }
            catch (Exception)
            {
                return 0.0;
            }
        }
        #endregion
        #region 竞争指数2
        public static object GetCompetionRate2(IDictionary<string, object> item, IDictionary<string, string> ps)
        {
            try
            {
                int day = int.Parse(ps["day"]);
                int c_value = int.Parse(item["a1"].ToString());
                if (c_value <= 0) return 0.0;
                int[] s_ind = (int[])item["trade.index"];
                if (s_ind == null) return null;
                int total = 0; int len = s_ind.Length;
                for (int i = 0; i < day; i++)
                {
                    total += s_ind[len - 1 - i];
                }
                double avg = double.Parse((total / (day * 1.0)).ToString("0.00"));
                // Has an extra factor of 100 compared with the search-based rates: a trade average
                // of 200.00 over an a1 of 50 gives 40000.000.
                return double.Parse(((avg * 100 * 100) / c_value).ToString("0.000"));
            }
            catch (Exception)
            {
                return 0.0;
            }
        }
        #endregion
        #region 转换率

        public static object GetConverRate(IDictionary<string, object> item, IDictionary<string, string> ps)
        {
            int day = int.Parse(ps["day"]);
            int[] s_ind = (int[])item["search.index"];
            int[] t_ind = (int[])item["trade.index"];
            // There is no try block here, so missing keys, bad numbers or a day beyond either
            // array's length throw to the caller.
            if (s_ind == null || t_ind == null) return null;
            int t_total = 0, s_total = 0;
            int s_len = s_ind.Length; int t_len = t_ind.Length;
            for (int i = 0; i < day; i++)
            {
                // The result is the trade average over the search average times 100; for
                // example, 50 over 200 gives 25.00.
                s_total += s_ind[s_len - 1 - i]; t_total += t_ind[t_len - 1 - i];
            }
            double result = 0.0;
            // When the search days sum to zero, the result stays 0.0 instead of dividing by zero.
            if(s_total != 0)
            {
                double s_avg = double.Parse((s_total / (day * 1.0)).ToString("0.00"));
                double t_avg = double.Parse((t_total / (day * 1.0)).ToString("0.00"));
                result = t_avg / s_avg * 100;
            }
            
            return double.Parse(result.ToString("0.00"));
        }
        #endregion
        #region 均值
        public static object GetAvgTotalValue(IDictionary<string, object> item, IDictionary<string, string> ps)
        {
            int day = int.Parse(ps["day"]);
            string type = ps["type"];
            //此方法只适用于搜索、交易两种指数
            int[] f = (int[])item[type == "0" ? "search.index" : "trade.index"];
            if (f == null) return null;
            int len = f.Length; int total = 0;
            for (int i = 0; i < day; i++)
            {
                total += f[len - 1 - i];
            }
            double avg = double.Parse((total / (day * 1.0)).ToString("0.00"));
            // Multiplying the rounded average back by day gives an approximate total: a total of
            // 10 over 3 days averages 3.33, and 3.33 times 3 is 9.99, which rounds to 10.
            return int.Parse((avg * day).ToString("0"));
        }
        #endregion

        #region 性别去向
        /**
         * @brief 性别去向
         * 
         */
        public static object GetSexRate(IDictionary<string, object> item, IDictionary<string, string> ps)
        {
            string sex = ps["sex"];
            string type = ps["type"];
            // A type of "0" reads a13 and anything else reads a33; a null stored value makes
            // ToString throw.
            string value = type == "0" ? item["a13"].ToString() : item["a33"].ToString();
            IDictionary<string, double> dict = _ParseDoubleStr(value);
            if (dict == null) return null;
            // Only "0" picks 男; any other value selects 女.
            sex = sex == "0" ? "男" : "女";
            if (dict.ContainsKey(sex)) return dict[sex];
            return null;
        }
        #endregion

        #region 辅助函数
        private static IDictionary<string, double> _ParseDoubleStr(string str)
        {
            // A null, empty or "0" string means there is no breakdown and gives null.
            if (str == null || str == "" || str == "0") return null;
            string[] sArr = str.Split(new char[] {','},StringSplitOptions.RemoveEmptyEntries);
            IDictionary<string, double> dict = new Dictionary<string, double>();
            foreach (string v in sArr)
            {
                // Each entry must look like label(number) or label(number%); for example, 男(60.5%)
                // maps 男 to 60.5.
                int t_pos = v.IndexOf("(");
                string key = null, value = null;
                if (t_pos > 0)
                {
                    key = v.Substring(0, t_pos);
                    value = v.Substring(t_pos + 1);
                    // Drops the last character, taken to be the closing parenthesis, and then a
                    // trailing percent sign if one is present.
                    value = value.Substring(0, value.Length - 1);
                    if (value.EndsWith("%")) value = value.Substring(0, value.Length - 1);
                }
                else return null;
                // A repeated label overwrites the earlier value, and a non-numeric value makes
                // double.Parse throw.
                dict[key] = double.Parse(value);
            }
            return dict;
        }
        #endregion
    }
}
