namespace CHP.Pages
{
    /// <summary>
    /// 文章模板标签：订单模板不含文章标签，用户与页头页脚标签继承自ChangeHope_CMS
    /// </summary>
    public class ArticleCMS : ChangeHope.ChangeHope_CMS
    {
    }
}
