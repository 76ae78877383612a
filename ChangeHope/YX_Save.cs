/*
 * Checks whether a member is authenticated, and rejects form posts whose referrer is not this
 * site.
 */
using System;
using System.Data.SqlClient;
using System.Web;

namespace ChangeHope
{
    /// <summary>
    /// 提交与会员状态的检查
    /// </summary>
    public class YX_Save
    {
        /// <summary>会员是否已认证：已认证(YX_Authentication=1)为0，否则为1</summary>
        public static int shopkd(int userid, bool authentication)
        {
            YX_sql sql = new YX_sql();
            sql.Open();
            SqlCommand cmd = new SqlCommand("select YX_Authentication from yx_userinfo where yx_userid=@userid", sql.con);
            cmd.Parameters.AddWithValue("@userid", userid);
            object state = cmd.ExecuteScalar();
            sql.Close();
            // Only a YX_Authentication value of 1 gives 0; a missing member, NULL or any other
            // value gives 1.
            return state != null && state != DBNull.Value && Convert.ToInt32(state) == 1 ? 0 : 1;
        }

        /// <summary>来路为空或来自其他网站时提示并结束</summary>
        public static void External_submitted(string referer)
        {
            HttpContext context = HttpContext.Current;
            Uri from;
            // The referrer must be an absolute URI with the same host as the request, compared
            // case-insensitively; scheme and port are not compared.
            if (string.IsNullOrEmpty(referer) || !Uri.TryCreate(referer, UriKind.Absolute, out from)
                || !string.Equals(from.Host, context.Request.Url.Host, StringComparison.OrdinalIgnoreCase))
            {
                ChangeHope_fc.Show_Msg("禁止从外部提交数据");
                context.Response.End();
            }
        }
    }
}
