/*
 * Builds the option tags for a member's shop-class drop-down: Options reads that member's classes
 * from yx_shopclass in id order and writes one option per row, marking as selected the one whose
 * id equals checkid.
 */
using System;
using System.Data.SqlClient;
using System.Text;
using System.Web.UI;

/// <summary>
/// 会员的店铺分类下拉框 sShopClassid，选中checkid
/// </summary>
public partial class VipUser_Shopclass : UserControl
{
    /// <summary>
    /// Set both before Options runs; at the default 0, no option is selected unless a class has id
    /// 0.
    /// </summary>
    public int checkid;
    public int userid;

    protected string Options()
    {
        ChangeHope.YX_sql sql = new ChangeHope.YX_sql();
        sql.Open();
        SqlCommand cmd = new SqlCommand("select yx_id,yx_classname from yx_shopclass where yx_userid=@userid order by yx_id", sql.con);
        cmd.Parameters.AddWithValue("@userid", userid);
        StringBuilder options = new StringBuilder();
        using (SqlDataReader dr = cmd.ExecuteReader())
        {
            while (dr.Read())
            {
                int id = Convert.ToInt32(dr["yx_id"]);
                options.Append("<option value=\"" + id + "\"" + (id == checkid ? " selected" : "") + ">" + Server.HtmlEncode(dr["yx_classname"].ToString()) + "</option>");
            }
        }
        sql.Close();
        return options.ToString();
    }
}
