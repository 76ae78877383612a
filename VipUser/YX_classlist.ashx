<%@ WebHandler Language="C#" Class="YX_classlist" %>
using System;
using System.Data.SqlClient;
using System.Text;
using System.Web;

/// <summary>
/// 列出分类id的下级分类，每行“编号,名称”，供load()填充下拉框
/// </summary>
public class YX_classlist : IHttpHandler
{
    public void ProcessRequest(HttpContext context)
    {
        ChangeHope.YX_sql sql = new ChangeHope.YX_sql();
        sql.Open();
        SqlCommand cmd = new SqlCommand("select YX_ID,YX_ClassName from YX_productClass where YX_ParentID=@id order by YX_OrderID", sql.con);
        cmd.Parameters.AddWithValue("@id", ChangeHope.ChangeHope_fc.Checknumber(context.Request["id"]));
        StringBuilder list = new StringBuilder();
        using (SqlDataReader dr = cmd.ExecuteReader())
        {
            while (dr.Read())
            {
                list.Append(dr[0]).Append(',').Append(dr[1]).Append('\n');
            }
        }
        sql.Close();
        context.Response.ContentType = "text/plain";
        context.Response.Write(list.ToString());
    }

    public bool IsReusable
    {
        get { return true; }
    }
}
