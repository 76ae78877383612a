/*
 * Pages a query with ROW_NUMBER: it writes the count of rows matching where into
 * pager.RecordCount, then binds the requested page to grid.
 */
using System.Data;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using Standny.WebControls;

namespace ChangeHope
{
    /// <summary>
    /// 分页绑定
    /// </summary>
    public class Pager
    {
        /// <summary>where的记录数写入分页控件，并按order倒序把第pageIndex页(每页pageSize条)绑定到grid</summary>
        public static void Paging(DataGrid grid, WebPager pager, string table, string sortField, int pageCurrent, string order, string where, int pageSize, int pageIndex, string fields)
        {
            YX_sql sql = new YX_sql();
            pager.RecordCount = sql.YX_Execint("select count(*) from " + table + " where " + where);
            // Rows are numbered by order descending, so pageIndex 3 with pageSize 10 gives RowNum
            // 21 to 30. order must be a bare expression because " desc" is appended, and table,
            // where and fields go into the SQL text as given. The connection opened by the count
            // is reused for the page query and closed before binding.
            int first = (pageIndex - 1) * pageSize + 1;
            string page = "select * from (select ROW_NUMBER() over (order by " + order + " desc) as RowNum," + fields
                + " from " + table + " where " + where + ") as t where RowNum between " + first + " and " + (first + pageSize - 1) + " order by RowNum";
            DataSet ds = new DataSet();
            new SqlDataAdapter(page, sql.con).Fill(ds);
            sql.Close();
            grid.DataSource = ds;
            grid.DataBind();
        }
    }
}
