/*
 * Imports products for the current merchant from an uploaded Excel workbook. Button1_Click stores
 * the upload under DBFile/ with a generated .xls name, reads the sheet through the Jet OLE DB
 * provider into a DataSet, and inserts one YX_Product row per sheet row with a parameterized
 * statement. All inserts share one SqlTransaction on a YX_sql connection and are committed
 * together after the last row. Cells are read by header name, and fixed defaults fill the flag and
 * status fields. AttachParameters adds the prepared parameters to each insert command.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text;
using ChangeHope;

public partial class VipUser_BatchInduction :System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        if (Request.QueryString["Action"] == "BatchUploadProduct")
        {
            
        }
    }
    protected void Button1_Click(object sender, EventArgs e)
    {
        // Nothing happens when no file was posted or the posted file is empty.
        if (File1.PostedFile != null && File1.PostedFile.ContentLength > 0)
        {
            Random myrad = new Random();
            // The name joins the date as yyyyMMdd, the long time text with its colons removed
            // (14:05:09 gives 140509), and a random number from 0 to 9998, followed by .xls.
            string filename = DateTime.Now.Date.ToString("yyyyMMdd") + DateTime.Now.ToLongTimeString().Replace(":", "") + myrad.Next(9999).ToString()+".xls";

            // The check below uses Contains on this comma-joined text, so a content type passes
            // when it appears anywhere in it.
            File1.Accept = "application/octet-stream,application/vnd.ms-excel";//规定上传的文件
            YX_sql sql = new YX_sql();
            // The SQL connection comes from YX_sql but is opened directly before the inserts; the
            // finally block closes it whether or not an exception occurs.
            SqlConnection conn = sql.con;

            try
            {
                // Any other content type skips saving and importing without a message.
                if (File1.Accept.Contains(File1.PostedFile.ContentType))
                {
                    // Jet reads the workbook from disk, so the file is saved under DBFile/,
                    // relative to this page, before the connection string is built.
                    File1.PostedFile.SaveAs(Server.MapPath("DBFile/") + filename);

                    //链接EXCEL文件
                    string constr = @" Provider = Microsoft.Jet.OLEDB.4.0 ; Data Source =" + Server.MapPath("DBFile/") + filename + ";Extended Properties=Excel 8.0;";
                    // Jet 4.0 with Excel 8.0 opens .xls workbooks and by default takes the first
                    // sheet row as column names, which is why cells are later read by header text
                    // such as "商品名称". Fill opens and closes this connection itself.
                    OleDbConnection con = new OleDbConnection(constr);
                    string strcom = "select * from [YX_Product$]";
                    OleDbDataAdapter adaptercom = new OleDbDataAdapter(strcom, con);
                    DataSet ds = new System.Data.DataSet();
                    // The sheet read is YX_Product; "[Sheet1$]" is only the name Fill gives the
                    // DataTable, and every later lookup must use that same name.
                    adaptercom.Fill(ds, "[Sheet1$]");


                    //添加到数据中

                    int totalrowcount = ds.Tables["[Sheet1$]"].Rows.Count;
                    // The connection must be open before BeginTransaction; a sheet with no rows
                    // still opens and commits an empty transaction.
                    conn.Open();
                    SqlTransaction tran = conn.BeginTransaction();//全部行导入或一行也不导入

                    // Each row is converted and inserted in turn, and the first failure stops the
                    // loop before Commit.
                    for (int i = 0; i < totalrowcount; i++)
                    {
                        // ToString turns a blank cell into "", while Convert.ToInt32 and
                        // Convert.ToSingle throw on a blank (DBNull) cell, which ends the whole
                        // import.
                        string YX_Class = ds.Tables["[Sheet1$]"].Rows[i]["种类ID"].ToString();//种类ID
                        // Every row gets the same merchant from Top.user_id; the sheet has no
                        // merchant column.
                        string YX_Userid = Top.user_id.ToString();//商家
                        string YX_ProductName = ds.Tables["[Sheet1$]"].Rows[i][ "商品名称"].ToString();
                        string YX_prosxid = ds.Tables["[Sheet1$]"].Rows[i]["商品属性ID"].ToString();//商品属性ID
                        // If a cell holds a fraction, Convert.ToInt32 rounds half to even, so 2.5
                        // becomes 2 and 3.5 becomes 4.
                        int YX_proskin = Convert.ToInt32(ds.Tables["[Sheet1$]"].Rows[i]["商品风格"]);//风格
                        // YX_Sm, YX_Tj and YX_Display are fixed at 0 for imported rows.
                        int YX_Sm = 0;
                        int YX_TPrice = Convert.ToInt32(ds.Tables["[Sheet1$]"].Rows[i]["价格1"]);//1多价,2单价
                        int YX_Tj = 0;//推荐
                        int YX_Display = 0;
                        string YX_Spic = ds.Tables["[Sheet1$]"].Rows[i]["小图片"].ToString();//上传的小图片
                        string YX_Bpic = ds.Tables["[Sheet1$]"].Rows[i]["大图片"].ToString();//上传的大图片
                        string YX_ProCon = ds.Tables["[Sheet1$]"].Rows[i]["内容"].ToString();
                        // Decimal columns pass through float, so values keep only about seven
                        // significant digits before being sent as SQL float.
                        float YX_ProWeight = Convert.ToSingle(ds.Tables["[Sheet1$]"].Rows[i]["重量"]);//重量
                        string YX_YnBs = ds.Tables["[Sheet1$]"].Rows[i]["虚礼币"].ToString();//是否参与虚礼币
                        int YX_YnNum = Convert.ToInt32(ds.Tables["[Sheet1$]"].Rows[i]["数量"]);//参与虚礼币折换的商品数量
                        int YX_StarNum = Convert.ToInt32(ds.Tables["[Sheet1$]"].Rows[i]["开始数量"]);//起始数量
                        int YX_KcNum = Convert.ToInt32(ds.Tables["[Sheet1$]"].Rows[i]["库存数量"]);
                        // The 价格 column fills YX_ProPrice, while the separate 价格1 column fills
                        // YX_TPrice.
                        float YX_ProPrice = Convert.ToSingle(ds.Tables["[Sheet1$]"].Rows[i]["价格"]);
                        // Imported rows get YX_Veri 1, YX_JFNum 0 and the four YX_ZT values "0";
                        // those strings are converted when they are bound to the Int parameters.
                        int YX_Veri = 1;
                        float YX_JFNum = 0;
                        string YX_ZT1 = "0";
                        string YX_ZT2 = "0";
                        string YX_ZT3 = "0";
                        string YX_ZT4 = "0";

                        int YX_PinPai = Convert.ToInt32(ds.Tables["[Sheet1$]"].Rows[i]["品牌"]);//品牌

                        int YX_proyxq = Convert.ToInt32(ds.Tables["[Sheet1$]"].Rows[i]["有效期"]);
                        int YX_sf = Convert.ToInt32(ds.Tables["[Sheet1$]"].Rows[i]["省份"]);
                        int YX_cs = Convert.ToInt32(ds.Tables["[Sheet1$]"].Rows[i]["城市"]);
                        int YX_hp = Convert.ToInt32(ds.Tables["[Sheet1$]"].Rows[i]["发黑"]);
                        int YX_yb = Convert.ToInt32(ds.Tables["[Sheet1$]"].Rows[i]["邮编"]);
                        int YX_bx = Convert.ToInt32(ds.Tables["[Sheet1$]"].Rows[i]["保修"]);
                        int YX_jyfs = Convert.ToInt32(ds.Tables["[Sheet1$]"].Rows[i]["交易方式"]);
                        int YX_yhdyf = Convert.ToInt32(ds.Tables["[Sheet1$]"].Rows[i]["邮递方式"]);
                        float YX_py = Convert.ToSingle(ds.Tables["[Sheet1$]"].Rows[i]["平邮"]);
                        float YX_kd = Convert.ToSingle(ds.Tables["[Sheet1$]"].Rows[i]["快递"]);
                        float YX_EMS = Convert.ToSingle(ds.Tables["[Sheet1$]"].Rows[i]["EMS"]);
                        int YX_gmcount = Convert.ToInt32(ds.Tables["[Sheet1$]"].Rows[i]["购买数量"]);//购买数量
                        int YX_progmfs = Convert.ToInt32(ds.Tables["[Sheet1$]"].Rows[i]["购买方式"]);//购买方式
                        float YX_projjfd = Convert.ToSingle(ds.Tables["[Sheet1$]"].Rows[i]["加价幅度"]);//加价幅度
                        // Both YX_paimaijssj and YX_xjsj take the time at which the row is
                        // processed.
                        DateTime YX_paimaijssj = DateTime.Now;//拍卖结束时间
                        int YX_zt = 0;
                        DateTime YX_xjsj = DateTime.Now;
                        string yx_comity = ds.Tables["[Sheet1$]"].Rows[i]["团购"].ToString();
                        // 团购数量 must be numeric even when 团购 is empty, because it goes through
                        // Convert.ToInt32.
                        int yx_num = Convert.ToInt32(ds.Tables["[Sheet1$]"].Rows[i]["团购数量"]);
                        // yx_sstart is fixed at 1 for every imported row.
                        int yx_sstart = 1;

                        // The column list and the values list name the same 45 fields in the same
                        // order; a field added to one must also be added to the other and to the
                        // parameter array.
                        StringBuilder strSql = new StringBuilder();
                        strSql.Append("Insert YX_Product(");
                        strSql.Append("YX_Class,YX_Userid,YX_ProductName,YX_prosxid,YX_proskin");
                        strSql.Append(",YX_Sm,YX_TPrice,YX_Tj,YX_Display,YX_Spic");
                        strSql.Append(",YX_Bpic,YX_ProCon,YX_ProWeight,YX_YnBs,YX_YnNum");
                        strSql.Append(",YX_StarNum,YX_KcNum,YX_ProPrice,YX_Veri,YX_JFNum");
                        strSql.Append(",YX_ZT1,YX_ZT2,YX_ZT3,YX_ZT4,YX_PinPai");
                        strSql.Append(",YX_proyxq,YX_sf,YX_cs,YX_hp,YX_yb");
                        strSql.Append(",YX_bx,YX_jyfs,YX_yhdyf,YX_py,YX_kd");
                        strSql.Append(",yx_EMS,YX_gmcount,YX_progmfs,YX_projjfd,YX_paimaijssj");
                        strSql.Append(",YX_zt,YX_xjsj,yx_comity,yx_num,yx_sstart");
                        strSql.Append(")");
                        strSql.Append("values(");

                        strSql.Append("@YX_Class,");
                        strSql.Append("@YX_Userid,");
                        strSql.Append("@YX_ProductName,");
                        strSql.Append("@YX_prosxid,");
                        strSql.Append("@YX_proskin,");
                        strSql.Append("@YX_Sm,");
                        strSql.Append("@YX_TPrice,");
                        strSql.Append("@YX_Tj,");
                        strSql.Append("@YX_Display,");
                        strSql.Append("@YX_Spic,");
                        strSql.Append("@YX_Bpic,");
                        strSql.Append("@YX_ProCon,");
                        strSql.Append("@YX_ProWeight,");
                        strSql.Append("@YX_YnBs,");
                        strSql.Append("@YX_YnNum,");
                        strSql.Append("@YX_StarNum,");
                        strSql.Append("@YX_KcNum,");
                        strSql.Append("@YX_ProPrice,");
                        strSql.Append("@YX_Veri,");
                        strSql.Append("@YX_JFNum,");
                        strSql.Append("@YX_ZT1,");
                        strSql.Append("@YX_ZT2,");
                        strSql.Append("@YX_ZT3,");
                        strSql.Append("@YX_ZT4,");
                        strSql.Append("@YX_PinPai,");
                        strSql.Append("@YX_proyxq,");
                        strSql.Append("@YX_sf,");
                        strSql.Append("@YX_cs,");
                        strSql.Append("@YX_hp,");
                        strSql.Append("@YX_yb,");
                        strSql.Append("@YX_bx,");
                        strSql.Append("@YX_jyfs,");
                        strSql.Append("@YX_yhdyf,");
                        strSql.Append("@YX_py,");
                        strSql.Append("@YX_kd,");
                        strSql.Append("@YX_EMS,");
                        strSql.Append("@YX_gmcount,");
                        strSql.Append("@YX_progmfs,");
                        strSql.Append("@YX_projjfd,");
                        strSql.Append("@YX_paimaijssj,");
                        strSql.Append("@YX_zt,");
                        strSql.Append("@YX_xjsj,");
                        strSql.Append("@YX_comity,");
                        strSql.Append("@YX_num,");
                        strSql.Append("@YX_sstart");
                        strSql.Append(")");

                        // SqlClient matches parameters by name, so the array order need not follow
                        // the SQL text, as with @YX_zt placed last; the value assignments below,
                        // though, go by array index.
                        SqlParameter[] parameters = {
					new SqlParameter("@YX_Class", SqlDbType.Int,4),
					new SqlParameter("@YX_Userid", SqlDbType.Int,4),
					new SqlParameter("@YX_ProductName", SqlDbType.NVarChar,50),
					new SqlParameter("@YX_prosxid", SqlDbType.VarChar,100),
					new SqlParameter("@YX_proskin", SqlDbType.Int,4),
					new SqlParameter("@YX_Sm", SqlDbType.Int,4),
					new SqlParameter("@YX_TPrice", SqlDbType.Int,4),
					new SqlParameter("@YX_Tj", SqlDbType.Int,4),
					new SqlParameter("@YX_Display", SqlDbType.Int,4),
					new SqlParameter("@YX_Spic", SqlDbType.VarChar,50),
					new SqlParameter("@YX_Bpic", SqlDbType.VarChar,50),
					new SqlParameter("@YX_ProCon", SqlDbType.NText,16),
					new SqlParameter("@YX_ProWeight", SqlDbType.Float,8),
					new SqlParameter("@YX_YnBs", SqlDbType.VarChar,50),
					new SqlParameter("@YX_YnNum", SqlDbType.Int,4),
					new SqlParameter("@YX_StarNum", SqlDbType.Int,4),
					new SqlParameter("@YX_KcNum", SqlDbType.Int,4),
					new SqlParameter("@YX_ProPrice", SqlDbType.Float,8),
					new SqlParameter("@YX_Veri", SqlDbType.Int,4),
					new SqlParameter("@YX_JFNum", SqlDbType.Float,8),
					new SqlParameter("@YX_ZT1", SqlDbType.Int,4),
					new SqlParameter("@YX_ZT2", SqlDbType.Int,4),
					new SqlParameter("@YX_ZT3", SqlDbType.Int,4),
					new SqlParameter("@YX_ZT4", SqlDbType.Int,4),
					new SqlParameter("@YX_PinPai", SqlDbType.Int,4),
					new SqlParameter("@YX_proyxq", SqlDbType.Int,4),
					new SqlParameter("@YX_sf", SqlDbType.Int,4),
					new SqlParameter("@YX_cs", SqlDbType.Int,4),
					new SqlParameter("@YX_hp", SqlDbType.Int,4),
					new SqlParameter("@YX_yb", SqlDbType.Int,4),
					new SqlParameter("@YX_bx", SqlDbType.Int,4),
					new SqlParameter("@YX_jyfs", SqlDbType.Int,4),
					new SqlParameter("@YX_yhdyf", SqlDbType.Int,4),
					new SqlParameter("@YX_py", SqlDbType.Float,8),
					new SqlParameter("@YX_kd", SqlDbType.Float,8),
					new SqlParameter("@YX_EMS", SqlDbType.Float,8),
					new SqlParameter("@YX_gmcount", SqlDbType.Int,4),
					new SqlParameter("@YX_progmfs", SqlDbType.Int,4),
					new SqlParameter("@YX_projjfd", SqlDbType.Float,8),
					new SqlParameter("@YX_paimaijssj", SqlDbType.DateTime),
					new SqlParameter("@YX_xjsj", SqlDbType.DateTime),
					new SqlParameter("@YX_comity", SqlDbType.VarChar,50),
					new SqlParameter("@YX_num", SqlDbType.Int,4),
					new SqlParameter("@YX_sstart", SqlDbType.Int,4),
					new SqlParameter("@YX_zt", SqlDbType.Int,4)};
                        // Each index must match the parameter declared at that position: 0 is
                        // @YX_Class, 24 is @YX_PinPai and 44 is @YX_zt.
                        parameters[0].Value = YX_Class;
                        parameters[1].Value = YX_Userid;
                        parameters[2].Value = YX_ProductName;
                        parameters[3].Value = YX_prosxid;
                        parameters[4].Value = YX_proskin;
                        parameters[5].Value = YX_Sm;
                        parameters[6].Value = YX_TPrice;
                        parameters[7].Value = YX_Tj;
                        parameters[8].Value = YX_Display;
                        parameters[9].Value = YX_Spic;
                        parameters[10].Value = YX_Bpic;
                        parameters[11].Value = YX_ProCon;
                        parameters[12].Value = YX_ProWeight;
                        parameters[13].Value = YX_YnBs;
                        parameters[14].Value = YX_YnNum;
                        parameters[15].Value = YX_StarNum;
                        parameters[16].Value = YX_KcNum;
                        parameters[17].Value = YX_ProPrice;
                        parameters[18].Value = YX_Veri;
                        parameters[19].Value = YX_JFNum;
                        parameters[20].Value = YX_ZT1;
                        parameters[21].Value = YX_ZT2;
                        parameters[22].Value = YX_ZT3;
                        parameters[23].Value = YX_ZT4;
                        parameters[24].Value = YX_PinPai;
                        parameters[25].Value = YX_proyxq;
                        parameters[26].Value = YX_sf;
                        parameters[27].Value = YX_cs;
                        parameters[28].Value = YX_hp;
                        parameters[29].Value = YX_yb;
                        parameters[30].Value = YX_bx;
                        parameters[31].Value = YX_jyfs;
                        parameters[32].Value = YX_yhdyf;
                        parameters[33].Value = YX_py;
                        parameters[34].Value = YX_kd;
                        parameters[35].Value = YX_EMS;
                        parameters[36].Value = YX_gmcount;
                        parameters[37].Value = YX_progmfs;
                        parameters[38].Value = YX_projjfd;
                        parameters[39].Value = YX_paimaijssj;
                        parameters[40].Value = YX_xjsj;
                        parameters[41].Value = yx_comity;
                        parameters[42].Value = yx_num;
                        parameters[43].Value = yx_sstart;
                        parameters[44].Value = YX_zt;

                        // The command must carry tran, because SqlClient refuses to run a command
                        // without it on a connection that has a pending local transaction.
                        SqlCommand cmd = new SqlCommand(strSql.ToString(), conn, tran);
                        AttachParameters(cmd, parameters);
                        // Each sheet row costs one insert round trip.
                        cmd.ExecuteNonQuery();
                    }
                    // Commit is reached only after every row has been inserted. If anything throws
                    // first, closing the connection in finally discards the uncommitted
                    // transaction, so no row from the file remains.
                    tran.Commit();


                }

            }
            finally
            {
                // This also runs after a failed Excel read or insert, so the connection is closed
                // however the click ends.
                conn.Close();
            }

        }

    }

    /// <summary>
    /// Adds each non-null entry to the command in array order.
    /// </summary>
    private void AttachParameters(SqlCommand command, SqlParameter[] commandParameters)
    {
        foreach (SqlParameter p in commandParameters)
        {
            if (p != null)
            {
                // 检查未分配值的输出参数,将其分配以DBNull.Value.
                if ((p.Direction == ParameterDirection.InputOutput) && (p.Value == null))
                {
                    // Without this, a null value would leave the parameter unsent. Every parameter
                    // built in Button1_Click is Input, so on this page the branch never runs.
                    p.Value = DBNull.Value;
                }

                command.Parameters.Add(p);
            }
        }
    }
}
