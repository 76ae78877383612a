/*
 * Reads single settings from the YX_WebInfo table through a short-lived YX_sql connection, and
 * deletes a member's products by a list of IDs. WebInfo is the shared reader behind System_Title
 * and System_Http, and ChangeHope_CMS also calls it for the skin name.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace ChangeHope
{
    /// <summary>
    /// 网站信息与商品的数据操作
    /// </summary>
    public class ChangHope_DB
    {
        /// <summary>网站名称</summary>
        public string System_Title()
        {
            return WebInfo("YX_WebTitle");
        }

        /// <summary>网站地址，以/结尾</summary>
        public string System_Http()
        {
            string url = WebInfo("YX_WebUrl");
            // Adds a slash only when one is missing, so an empty setting yields "/".
            return url.EndsWith("/") ? url : url + "/";
        }

        /// <summary>YX_WebInfo中一列的值</summary>
        internal string WebInfo(string column)
        {
            YX_sql sql = new YX_sql();
            object obj = sql.YX_GetObj("select " + column + " from YX_WebInfo");
            sql.Close();
            // Convert.ToString turns a missing row (null) or a NULL column into an empty string.
            return Convert.ToString(obj);
        }

        /// <summary>删除会员的商品，ids为逗号分隔的商品ID</summary>
        public void Deleteproduct(string ids, int userid)
        {
            List<string> names = new List<string>();
            YX_sql sql = new YX_sql();
            SqlCommand cmd = new SqlCommand();
            foreach (string part in ids.Split(','))
            {
                int id;
                if (!int.TryParse(part.Trim(), out id))
                {
                    ChangeHope_fc.Show_Msg("参数错误");
                    return;
                }
                // Each valid ID gets its own parameter, so "3, 7" becomes @id0=3 and @id1=7 and
                // the statement ends in "in (@id0,@id1)". Any part that is not an integer,
                // including an empty ids string, shows a message and returns before anything is
                // deleted. The yx_userid condition limits the delete to that member's rows.
                names.Add("@id" + names.Count);
                cmd.Parameters.AddWithValue(names[names.Count - 1], id);
            }
            cmd.Parameters.AddWithValue("@userid", userid);
            cmd.CommandText = "delete from YX_Product where yx_userid=@userid and yx_id in (" + string.Join(",", names) + ")";
            sql.Open();
            cmd.Connection = sql.con;
            cmd.ExecuteNonQuery();
            sql.Close();
        }
    }
}
