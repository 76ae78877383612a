/*
 * Lists the logged-in member's products with yx_zt 2 in the paged grid dg1, optionally filtered by
 * the sTitle query string, and lets the member delete or relist checked ones. Deletion runs on a
 * first load whose request carries del=del and submitdel=删除; it passes the YX_CH ids to
 * ChangHope_DB.Deleteproduct before the grid is bound. Button2_Click sets yx_zt to 0 for the
 * checked ids, which drops them from this list on the rebind. dispic and gmfs format cells for the
 * grid's markup.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using ChangeHope;

public partial class VipUser_violation_commodity :System.Web.UI.Page
{

    YX_sql Exc_sql = new YX_sql();
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            string action = "";//删除操作类型
            if (Request["del"] != null)
            {
                action = Request["del"];
            }
            string button_flag = "";//删除开关
            if (Request["submitdel"] != null)
            {
                button_flag = Request["submitdel"];
            }


            //删除选中的商品
            if (action == "del" && button_flag == "删除")
            {
                // Without YX_CH the message is shown and the response ends before anything is
                // deleted.
                if (Request["YX_CH"] == null)
                {
                    ChangeHope.ChangeHope_fc.Show_Msg("请选择要删除的商品");
                    Response.End();
                }
                string sId = Request["YX_CH"];//删除的商品ID
                int user_id = top_vip1.user_id;
                ChangHope_DB sql = new ChangHope_DB();

                sql.Deleteproduct(sId, user_id);//删除商品
            }
            manage_bind();//绑定DataGrid
        }

    }

    /// <summary>
    /// 绑定DataGrid
    /// </summary>
    private void manage_bind()
    {

        try
        {
            {
                string titles = "";
                if (Request.QueryString["sTitle"] != null && Request.QueryString["sTitle"] != "")
                {
                    titles = Server.UrlDecode(Request["sTitle"].ToString());
                }
                string TableName = "YX_product";//要输出的数据是哪个表里的？ 多表请用left join连接表 如 "YX_User Left join YX_Class  on YX_User.YX_ClassID=YX_Class.YX_ClassID"
                string Fields = "YX_ID,YX_spic,YX_ProductName,YX_ProPrice,YX_progmfs,YX_xjsj,YX_wgyy,yx_xjzt";// 要显示哪些字段？ 用户列表字段
                Int32 PageCurrent = 1;//默认显示当前页为第一页
                string sqlCondition = "yx_userid=" + top_vip1.user_id + " and yx_zt=2";//SQL条件
                if (titles != "")
                {
                    // Quotes are doubled so a title like O'Neil stays one pattern: like
                    // '%O''Neil%'.
                    sqlCondition = sqlCondition + " and yx_productname like '%" + titles.Replace("'", "''") + "%'";
                }
                string strOrder_DESC = "YX_addtime";//排序方式
                //连接数据库进行查询
                Pager.Paging(dg1, WebPager1, TableName, strOrder_DESC, PageCurrent, strOrder_DESC, sqlCondition, WebPager1.PageSize, WebPager1.CurrentPageIndex, Fields);//分页
            }

        }
        catch (Exception e)
        {
            // Failures in building the page query are written into the response instead of being
            // thrown.
            Response.Write(e.Message);
        }
        finally
        {
            Exc_sql.Close();
        }

    }

    /// <summary>
    /// 上架商品
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void Button2_Click(object sender, EventArgs e)
    {
        if (Request["YX_CH"] == null)
        {
            ChangeHope.ChangeHope_fc.Show_Msg("请选择要操作的商品");
            Response.End();

        }

        string Id = Request["YX_CH"];//上架的商品ID
        string SqlStr = "update yx_product set YX_zt=0 where yx_id in (" + Id + ") and yx_userid=" + top_vip1.user_id + "";

        try
        {
            // Each comma-separated piece must parse as an int before the update runs; 'abc' or the
            // empty piece in '3,,4' throws, the catch shows 参数错误 and nothing is updated.
            foreach (string part in Id.Split(','))
            {
                int.Parse(part.Trim());
            }
            Exc_sql.YX_ExecSql(SqlStr);
        }
        catch
        {
            ChangeHope.ChangeHope_fc.Show_Msg("参数错误");
        }
        // Rebinds whether the update ran or failed.
        manage_bind();
    }

    public string dispic(object url)//图片
    {
        if (url == null)
        {
            return "<img src=../images/nopic.gif width=60 height=60>";
        }
        else
        {
            return "<img src=" + url.ToString() + "  width=60 height=60>";
        }

    }
    public string gmfs(int gm)//商品购买方式
    {
        // Only purchase mode 1 gets the orange 拍卖 tag; any other value shows nothing.
        if (gm == 1)
        {

            return "&nbsp;&nbsp;&nbsp;<font color=#ff6600>拍卖</font>";
        }
        else
        {
            return "";
        }
    }
    /// <summary>
    /// Stores the new page index first, since manage_bind hands WebPager1.CurrentPageIndex to
    /// Pager.Paging.
    /// </summary>
    protected void WebPager1_PageChanged(object src, Standny.WebControls.WebPager.PageChangedEventArgs e)
    { WebPager1.CurrentPageIndex = e.NewPageIndex; this.manage_bind(); }

    public string SetUrl()
    {
        ChangHope_DB SetTitle = new ChangHope_DB();

        string ls_url = SetTitle.System_Title();


        return ls_url;
    }
}
