namespace CHP.ProductPages
{
    /// <summary>
    /// 商品页面公用
    /// </summary>
    public class ProductCMS
    {
        /// <summary>登录Cookie的名称，其值CH_userid为会员ID</summary>
        public static string GetCookieName()
        {
            // GetUserTag in ChangeHope_CMS reads the logged-in member's cookie by this name.
            return "ChangeHope_User";
        }
    }
}
