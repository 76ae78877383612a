/*
 * Replaces template placeholders with site and member data. Templates are UTF-8 files under
 * Skin/<skin>/, and the skin name comes from YX_WebInfo. Each Get/Replace method takes template
 * text and returns it with its own tags filled in. Tags inside the inserted head and foot files
 * are filled only if GetStaticTag and GetUserTag run after ReplaceHtmlTag.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using System.Text;
using System.Web;

namespace ChangeHope
{
    /// <summary>
    /// 模板标签处理：模板在 Skin/风格名/ 下
    /// </summary>
    public class ChangeHope_CMS
    {
        /// <summary>网站风格目录名</summary>
        public string SitSkinName()
        {
            return new ChangHope_DB().WebInfo("YX_SkinName");
        }

        /// <summary>读取模板 Skin/风格名/name.html</summary>
        public string GetAllTag(string name)
        {
            // The skin name is read from the database on every call, and a missing template file
            // makes ReadAllText throw.
            string path = HttpContext.Current.Server.MapPath("~/Skin/" + SitSkinName() + "/" + name + ".html");
            return File.ReadAllText(path, Encoding.UTF8);
        }

        /// <summary>网站标签：名称与地址</summary>
        public string GetStaticTag(string str)
        {
            ChangHope_DB db = new ChangHope_DB();
            return str.Replace("{$Hope_WebTitle$}", db.System_Title()).Replace("{$Hope_WebUrl$}", db.System_Http());
        }

        /// <summary>用户标签：登录会员的用户名</summary>
        public string GetUserTag(string str)
        {
            string name = "";
            HttpCookie cookie = HttpContext.Current.Request.Cookies[CHP.ProductPages.ProductCMS.GetCookieName()];
            if (cookie != null)
            {
                YX_sql sql = new YX_sql();
                sql.Open();
                SqlCommand cmd = new SqlCommand("select yx_user from yx_userinfo where yx_userid=@userid", sql.con);
                // A cookie without CH_userid converts to 0, which matches no member and leaves the
                // name empty.
                cmd.Parameters.AddWithValue("@userid", Convert.ToInt32(cookie.Values["CH_userid"]));
                name = Convert.ToString(cmd.ExecuteScalar());
                sql.Close();
            }
            return str.Replace("{$Hope_UserName$}", name);
        }

        /// <summary>页头页脚标签</summary>
        public string ReplaceHtmlTag(string str)
        {
            // The Contains checks avoid reading a template file when its tag is absent.
            if (str.Contains("{$Hope_Head$}"))
            {
                str = str.Replace("{$Hope_Head$}", GetAllTag("head"));
            }
            if (str.Contains("{$Hope_Foot$}"))
            {
                str = str.Replace("{$Hope_Foot$}", GetAllTag("foot"));
            }
            return str;
        }

        /// <summary>QQ联系链接</summary>
        public string dis_userQQ(long qq)
        {
            return "<a target=_blank href='http://wpa.qq.com/msgrd?v=3&uin=" + qq + "&site=qq&menu=yes'>QQ:" + qq + "</a>";
        }
    }
}
