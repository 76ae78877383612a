/*
 * Static page helpers: alert scripts written to the response, quote doubling for SQL literals, and
 * integer extraction and checks.
 */
using System;
using System.Text.RegularExpressions;
using System.Web;

namespace ChangeHope
{
    /// <summary>
    /// 常用函数
    /// </summary>
    public class ChangeHope_fc
    {
        /// <summary>提示信息并返回上一页</summary>
        public static void Show_Msg(string msg)
        {
            // This only writes script to the response; the page keeps running unless the caller
            // ends it.
            HttpContext.Current.Response.Write("<script language=javascript>alert('" + msg + "');history.back();</script>");
        }

        /// <summary>提示信息并转到url</summary>
        public static void Show_Msg(string msg, string url)
        {
            HttpContext.Current.Response.Write("<script language=javascript>alert('" + msg + "');location.href='" + url + "';</script>");
        }

        /// <summary>单引号加倍，供放入'…'中</summary>
        public static string newstr(string str)
        {
            return str.Replace("'", "''");
        }

        /// <summary>字符串中的整数，没有则为0</summary>
        public static int Checknumber(string str)
        {
            // Returns the first run of digits, so "ab12c34" gives 12; no digits, null, or a run
            // too large for int gives 0.
            Match m = Regex.Match(str ?? "", @"\d+");
            int num;
            return m.Success && int.TryParse(m.Value, out num) ? num : 0;
        }

        /// <summary>是否为整数</summary>
        public static bool RteNum(string str)
        {
            // " -5 " matches; "+5" and "1.5" do not.
            return Regex.IsMatch(str ?? "", @"^\s*-?\d+\s*$");
        }
    }
}
