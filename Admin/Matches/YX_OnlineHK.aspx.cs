/*
 * Lets an admin view and edit three fixed rows of YX_Onlinepayment, with YX_ID 2, 11 and 1. On
 * first load, each row is read into its own group of label, text boxes and check box. Each button
 * writes its group back to the same row with an UPDATE, then calls Show_Msg with a message and
 * this page's address. The Exsql helper is opened and closed around every query, so only one
 * reader or command uses it at a time.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
public partial class Admin_Matches_YX_OnlineHK : System.Web.UI.Page
{
    /// <summary>
    /// One helper per page request, shared by every query below; each block must call Open before
    /// its query and Close after, before the next block opens it again.
    /// </summary>
    private ChangeHope.YX_sql  Exsql=new ChangeHope.YX_sql();
    private String sql = "";
    private String sql2 = "";
    private String sql3 = "";
    protected void Page_Load(object sender, EventArgs e)
    {
        // Loading only on the first request matters because Page_Load runs before the button
        // handlers. Reloading on a postback would overwrite the admin's edits before the save code
        // reads them.
        if (!IsPostBack)
        {
            Exsql.Open();
            // Row 2 fills Label1, TextBox2 to TextBox4, TextBox7 and CheckBox1.
            sql = "select * from YX_Onlinepayment where YX_ID=2";
            SqlDataReader dr = Exsql.Re_dr(sql);
            // If no row matches, Read returns false and the controls keep their markup values.
            if (dr.Read())
            {
                Label1.Text = dr["YX_ID"].ToString();
                TextBox2.Text = dr["YX_HankName"].ToString();
                TextBox3.Text = dr["YX_HankUser"].ToString();
                TextBox4.Text = dr["YX_HankXX"].ToString();
                TextBox7.Text = dr["YX_AdiUser"].ToString();
                // Only a stored 1 ticks the box. A 0, or any other number such as 2, leaves it
                // clear, and saving then writes 0.
                Int16 myInt = Convert.ToInt16(dr["YX_HankOk"]);
                if (myInt == 1)
                {
                    CheckBox1.Checked = true;
                }
                else
                {
                    CheckBox1.Checked = false;
                }


            }
            dr.Close();
            Exsql.Close();

            Exsql.Open();
            // Row 11 fills Label2, TextBox1, TextBox5, TextBox6 and CheckBox2. Unlike rows 2 and
            // 1, YX_AdiUser is neither shown nor saved for it.
            sql2 = "select * from YX_Onlinepayment where YX_ID=11";
            SqlDataReader dr2 = Exsql.Re_dr(sql2);
            if (dr2.Read())
            {
                Label2.Text = dr2["YX_ID"].ToString();
                TextBox1.Text = dr2["YX_HankName"].ToString();
                TextBox5.Text = dr2["YX_HankUser"].ToString();
                TextBox6.Text = dr2["YX_HankXX"].ToString();

                Int16 myInt2 = Convert.ToInt16(dr2["YX_HankOk"]);
                if (myInt2 == 1)
                {
                    CheckBox2.Checked = true;
                }
                else
                {
                    CheckBox2.Checked = false;
                }

            }
            dr2.Close();
            Exsql.Close();

            Exsql.Open();
            // Row 1 fills Label3, TextBox8 to TextBox11 and CheckBox3.
            sql3 = "select * from YX_Onlinepayment where YX_ID=1";
            SqlDataReader dr3 = Exsql.Re_dr(sql3);
            if (dr3.Read())
            {
                Label3.Text = dr3["YX_ID"].ToString();
                TextBox8.Text = dr3["YX_HankName"].ToString();
                TextBox9.Text = dr3["YX_HankUser"].ToString();
                TextBox10.Text = dr3["YX_HankXX"].ToString();
                TextBox11.Text = dr3["YX_AdiUser"].ToString();

                Int16 myInt2 = Convert.ToInt16(dr3["YX_HankOk"]);
                if (myInt2 == 1)
                {
                    CheckBox3.Checked = true;
                }
                else
                {
                    CheckBox3.Checked = false;
                }

            }
            dr3.Close();
            Exsql.Close();
        }
       
    }
    protected void Button1_Click(object sender, EventArgs e)
    {
        // The check box is turned into 1 or 0, the same values the load code tests for.
        Int32 int_shi = 0;
        if (CheckBox1.Checked)
        {
            int_shi = 1;
        }
        else
        {
            int_shi = 0;
        }
        Exsql.Open();
        sql = "Update YX_Onlinepayment set " +
            "YX_HankName='" + ChangeHope.ChangeHope_fc.newstr(TextBox2.Text) + "'," +
            "YX_HankUser='" + ChangeHope.ChangeHope_fc.newstr(TextBox3.Text) + "'," +
            "YX_HankXX='" + ChangeHope.ChangeHope_fc.newstr(TextBox4.Text) + "'," +
            "YX_HankOk=" + int_shi + "," +
            "YX_AdiUser='" + ChangeHope.ChangeHope_fc.newstr(TextBox7.Text) + "' where YX_ID=2";
        // The finally closes the helper even if the update throws. In that case Show_Msg is
        // skipped, so the message appears only after a successful update.
        try
        {
            Exsql.YX_ExecSql(sql);
        }
        finally
        {
            Exsql.Close();
        }
        ChangeHope.ChangeHope_fc.Show_Msg("操作成功！", "YX_OnlineHK.aspx");
    }
    protected void Button2_Click(object sender, EventArgs e)
    {
        Int32 int_shi = 0;
        if (CheckBox2.Checked)
        {
            int_shi = 1;
        }
        else
        {
            int_shi = 0;
        }
        Exsql.Open();
        sql = "Update YX_Onlinepayment set " +
            "YX_HankName='" + ChangeHope.ChangeHope_fc.newstr(TextBox1.Text) + "'," +
            "YX_HankUser='" + ChangeHope.ChangeHope_fc.newstr(TextBox5.Text) + "'," +
            "YX_HankXX='" + ChangeHope.ChangeHope_fc.newstr(TextBox6.Text) + "'," +
            "YX_HankOk=" + int_shi + " where YX_ID=11";
        try
        {
            Exsql.YX_ExecSql(sql);
        }
        finally
        {
            Exsql.Close();
        }
        ChangeHope.ChangeHope_fc.Show_Msg("操作成功！", "YX_OnlineHK.aspx");
    }
    protected void Button3_Click(object sender, EventArgs e)
    {
        Int32 int_shi = 0;
        if (CheckBox3.Checked)
        {
            int_shi = 1;
        }
        else
        {
            int_shi = 0;
        }
        Exsql.Open();
        // Only the name box is trimmed before saving; the other boxes are saved as typed.
        sql = "Update YX_Onlinepayment set " +
            "YX_HankName='" + ChangeHope.ChangeHope_fc.newstr(TextBox8.Text.Trim()) + "'," +
            "YX_HankUser='" + ChangeHope.ChangeHope_fc.newstr(TextBox9.Text) + "'," +
            "YX_HankXX='" + ChangeHope.ChangeHope_fc.newstr(TextBox10.Text) + "'," +
            "YX_AdiUser='" + ChangeHope.ChangeHope_fc.newstr(TextBox11.Text) + "'," +
            "YX_HankOk=" + int_shi + " where YX_ID=1";
        try
        {
            Exsql.YX_ExecSql(sql);
        }
        finally
        {
            Exsql.Close();
        }
        ChangeHope.ChangeHope_fc.Show_Msg("操作成功！", "YX_OnlineHK.aspx");

    }

}
