/*
 * Exposes user_id, read from CH_userid in the login cookie on each get; without that cookie it
 * returns the last value held, initially 0.
 */
using System;
using System.Web.UI;

/// <summary>
/// 会员中心顶部，user_id为登录Cookie中的会员ID
/// </summary>
public partial class VipUser_top_vip : UserControl
{
    private int userid;

    public int user_id
    {
        get
        {
            if (Request.Cookies[CHP.ProductPages.ProductCMS.GetCookieName()] != null)
            {
                userid = Convert.ToInt32(Request.Cookies[CHP.ProductPages.ProductCMS.GetCookieName()].Values["CH_userid"]);
            }
            return userid;
        }
    }
}
