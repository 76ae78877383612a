/*
 * Serves the order-status page for one trade between a buyer and a seller. It takes the order id
 * and product id from the request and the logged-in user id from a cookie. Page_Load first stores
 * posted shipping details, then runs at most one state transition chosen by the falg value
 * (guaranteed payment, offline payment, ship, confirm receipt, finish) and returns after it.
 * Otherwise it moves a new order from state 0 to 1, handles action=close, and writes the order
 * summary, payment buttons from zxzf or zxzf2, the progress list and the state buttons into a CMS
 * template. Every query goes through the shared Exsql connection, and the order state runs 1
 * unpaid, 2 paid, 3 shipped, 4 received, 5 complete, 6 closed.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using ChangeHope;

using CHP.Pages;

using CHP.ProductPages;
public partial class Vipuser_Pay_state_info : System.Web.UI.Page
{
    /// <summary>
    /// In the shown code db is used only by System_Http, which builds the address of the top-up
    /// page when a guaranteed payment finds too little balance.
    /// </summary>
    ChangHope_DB db = new ChangHope_DB();

    /// <summary>
    /// Exsql holds the one connection that Page_Load and every helper below share. BankList opens
    /// and closes it by itself, so the connection's state depends on which helper ran last, and
    /// call order matters when code is added.
    /// </summary>
    ChangeHope.YX_sql Exsql = new ChangeHope.YX_sql();
    /// <summary>
    /// Field initializers read the request while the page object is being built. A missing YX_proID
    /// arrives as null, which Convert.ToInt32 turns into 0. An empty or non-numeric value throws
    /// before Page_Load ever runs.
    /// </summary>
    private int pro_id = Convert.ToInt32(System.Web.HttpContext.Current.Request["YX_proID"]);

    /// <summary>
    /// orderid keys every query on YX_OrderForm and is put into the SQL text as an integer. Like
    /// pro_id, it is 0 when the request has no orderid, and then the queries match no order row.
    /// </summary>
    private int orderid = Convert.ToInt32(System.Web.HttpContext.Current.Request["orderid"]);


    /// <summary>
    /// Filled from the login cookie. Each action compares it with the order's seller column
    /// yx_userid or buyer column yx_reuserid to decide who may act.
    /// </summary>
    public int userid;

    /// <summary>
    /// 0 renders the buyer's view and any non-empty usertype request value renders the seller's
    /// view (1). It is assigned only after the falg branches, so those branches still see the
    /// default 0.
    /// </summary>
    public int usertype;
    /// <summary>
    /// Holds the falg request value that picks a state transition. null or an unknown value falls
    /// through to the rendering path.
    /// </summary>
    private string flag = "";
    /// <summary>
    /// Scratch SQL text shared by all steps. Each branch overwrites it before running it, so no
    /// value carries over between steps.
    /// </summary>
    private string sql = "";
    /// <summary>
    /// Control runs from top to bottom: the login check, the optional shipping insert, at most one
    /// falg transition (each of which returns), then the default path that reads the order and
    /// writes the whole page with Response.Write. Helpers called on the default path read the
    /// pro_id and orderid fields as well as their arguments.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {

        #region 判断是否登陆
        // The cookie name comes from ProductCMS.GetCookieName. Without that cookie the visitor
        // gets a login prompt and is sent to the site's index page.
        if (Request.Cookies[ProductCMS.GetCookieName()]== null)
        {
            ChangeHope.ChangeHope_fc.Show_Msg("请先登录","../index.html");
            // Response.End ends the request here, so no later code runs for a visitor who is not
            // logged in.
            Response.End();
        }
        else
        {
            // If the cookie has no CH_userid value, Convert.ToInt32(null) gives userid 0, and that
            // 0 is what the ownership checks below compare.
            userid = Convert.ToInt32(Request.Cookies[ProductCMS.GetCookieName()].Values["CH_userid"]);
        }


        #region 提交快递信息
        // All four fields must be present. They come from the seller's shipping form, which is
        // rendered in state 2 and posts to this page with falg=send, so this insert and the ship
        // transition run in the same request.
        if (Request.Form["fhsj"] != null && Request.Form["dhsj"] != null && Request.Form["ydgs"] != null && Request.Form["lxfs"] != null)
        {
            // INSERT ... SELECT writes one row per matching order, so nothing is stored unless the
            // order exists, the current user is its seller and it is still in state 2. This has to
            // run before the falg=send branch below, because that branch moves the order to state
            // 3, after which this condition would no longer match.
            sql = "insert into yx_postform (yx_orderid,yx_fhsj,yx_dhsj,yx_ydgs,yx_lxfs) select @yx_orderid,@yx_fhsj,@yx_dhsj,@yx_ydgs,@yx_lxfs from YX_OrderForm where yx_id=@orderid and yx_userid=@userid and yx_orderstart=2";
            Exsql.Open();
            try
            {
                SqlCommand cmd = new SqlCommand(sql, Exsql.con);
                // yx_orderid is stored as the text of the integer id. The state 3 view reads the
                // row back with yx_orderid = the number.
                cmd.Parameters.Add("@yx_orderid",SqlDbType.NVarChar).Value=orderid.ToString();
                // Convert.ToDateTime throws on text it cannot parse. Only the finally runs in that
                // case, so the exception leaves Page_Load and no row is written.
                cmd.Parameters.Add("@yx_fhsj", SqlDbType.DateTime).Value = Convert.ToDateTime(Request.Form["fhsj"]);
                cmd.Parameters.Add("@yx_dhsj", SqlDbType.DateTime).Value = Convert.ToDateTime(Request.Form["dhsj"]);
                cmd.Parameters.Add("@yx_ydgs", SqlDbType.VarChar).Value = Request.Form["ydgs"];
                cmd.Parameters.Add("@yx_lxfs", SqlDbType.VarChar).Value = Request.Form["lxfs"];
                cmd.Parameters.Add("@orderid", SqlDbType.Int).Value = orderid;
                cmd.Parameters.Add("@userid", SqlDbType.Int).Value = userid;
                cmd.ExecuteNonQuery();
            }
            finally
            {
                // Closing in finally means the shared connection is also closed when a date
                // conversion or the insert throws.
                Exsql.Close();
            }
        }
        #endregion
        #endregion
        // The query key is spelled falg, and every link this page builds uses the same spelling.
        // Keep the spelling if you add links.
        flag = Request["falg"];
        //**************************
        //***      官方担保      ***
        //**************************
        #region 判断官方担保
        if (flag == "update")
        {
            // Official guarantee: the buyer pays from the site account balance in YX_UserInfo. The
            // order must still be in state 0 or 1 and the current user must be the order's buyer.
            Exsql.Open();
            try
            {
                int reid=0;
                int proid=0;
                double price = 0;
                double Money=0;
                int start = 0;
                // Reads buyer, total price, product and state. If no row matches, all of them stay
                // 0, so start passes the state test and reid matches only a userid of 0.
                sql = "select yx_reuserid,yx_sumprice,YX_Proid,yx_orderstart from YX_OrderForm where yx_id=" + orderid + "";
                SqlDataReader dr = Exsql.Re_dr(sql);
                if(dr.Read())
                {
                    reid=Convert.ToInt32(dr["yx_reuserid"]);
                    price=Convert.ToDouble(dr["yx_sumprice"]);
                    proid=Convert.ToInt32(dr["YX_Proid"]);
                    start = Convert.ToInt32(dr["yx_orderstart"]);
                }
                dr.Close();
                // States above 1 mean the order is already paid or further along, so a second
                // payment is refused. The redirect carries the product id read from the order.
                if (start > 1)
                {
                    ChangeHope.ChangeHope_fc.Show_Msg("此笔交易的当前状态不能进行此操作", "Pay_state_info.aspx?orderid=" + orderid + "&YX_proID=" + proid + "");
                }
                else if (userid == reid)
                {

                    // Only the order's buyer reaches this point. The account balance is read fresh
                    // and must cover the whole yx_sumprice; postage is not part of this check.
                    sql = "select yx_money from YX_UserInfo where yx_userid=" + userid + "";
                    Money = Convert.ToDouble(Exsql.YX_GetObj(sql).ToString());
                    // Worked example: a balance of 100 and a price of 80 pass and leave 20. A
                    // balance of 70 against 80 goes to the top-up page and nothing changes.
                    if (Money >= price)
                    {
                        // The balance is reduced first, and a separate statement then sets zfType
                        // 1 and state 2. zfType 1 is what later makes zxzf and zxzf2 show this
                        // page's own ship and confirm links instead of the external trade pages.
                        sql = "update YX_UserInfo set YX_Money=YX_Money-" + price + " where YX_UserID=" + userid + "";
                        Exsql.YX_ExecSql(sql);
                        sql = "update YX_OrderForm set yx_zfType=1,YX_OrderStart=2 where YX_ID=" + orderid + "";
                        Exsql.YX_ExecSql(sql);
                        ChangeHope.ChangeHope_fc.Show_Msg("通过官方担保支付成功", "Pay_state_info.aspx?orderid=" + orderid + "&YX_proID=" + proid + "");
                    }
                    else
                        ChangeHope.ChangeHope_fc.Show_Msg("帐户余额不足",db.System_Http()+"vipuser/YX_Entrust.aspx");
                }
                else
                {
                    // Reached when the order is payable but the current user is not its buyer;
                    // nothing is changed.
                    ChangeHope.ChangeHope_fc.Show_Msg("自己不能向自己支付");
                }
            }
            catch (Exception)
            {
                // Every exception inside the try, such as a failed conversion of the balance or of
                // a column, ends in this one generic connection-failure message.
                ChangeHope.ChangeHope_fc.Show_Msg("连接失败");
            }
            finally
            {
                Exsql.Close();
            }
            // The early return skips the rendering path, so for this request the page output is
            // only what Show_Msg produces.
            return;
        }
        #endregion
        //**************************
        //***      非线上支付   ***
        //**************************
        #region 判断非线上支付
        else if (flag == "otherpay")
        {
            // Offline payment uses the same state and buyer checks as the guarantee branch but
            // moves no money. It only records zfType 1 and state 2 and tells the buyer to contact
            // the seller after paying.
            Exsql.Open();
            try
            {
                int reid = 0;
                int proid = 0;
                int start = 0;
                // A missing order row leaves start and reid at 0, and the checks below treat that
                // exactly as in the guarantee branch.
                sql = "select yx_reuserid,YX_Proid,yx_orderstart from YX_OrderForm where yx_id=" + orderid + "";
                SqlDataReader dr = Exsql.Re_dr(sql);
                if (dr.Read())
                {
                    reid = Convert.ToInt32(dr["yx_reuserid"]);
                    proid = Convert.ToInt32(dr["YX_Proid"]);
                    start = Convert.ToInt32(dr["yx_orderstart"]);
                }
                dr.Close();
                if (start > 1)
                {
                    ChangeHope.ChangeHope_fc.Show_Msg("此笔交易的当前状态不能进行此操作", "Pay_state_info.aspx?orderid=" + orderid + "&YX_proID=" + proid + "");
                }
                else if (userid == reid)
                {

                    // Marking the order paid here depends only on the buyer's own click. The same
                    // zfType 1 value makes the later steps use this page's ship and confirm links.
                    sql = "update YX_OrderForm set yx_zfType=1,YX_OrderStart=2 where YX_ID=" + orderid + "";
                    Exsql.YX_ExecSql(sql);
                    ChangeHope.ChangeHope_fc.Show_Msg("你正准备以非在线支付的方式进行改变交易状态，请在付款后即时与卖方联系！", "Pay_state_info.aspx?orderid=" + orderid + "&YX_proID=" + proid + "");
                }
                else
                {
                    ChangeHope.ChangeHope_fc.Show_Msg("自己不能向自己支付");
                }
            }
            catch (Exception)
            {
                ChangeHope.ChangeHope_fc.Show_Msg("连接失败");
            }
            finally
            {
                Exsql.Close();
            }
            return;
        }
        #endregion
        //**************************
        //***      卖家发货      ***
        //**************************
        #region 判断卖家发货
        else if (flag == "send")
        {
            // Shipping is the seller's step. It reads YX_userid, the seller, instead of the buyer
            // column, and needs the order to be in exactly state 2.
            Exsql.Open();
            try
            {
                int reid = 0;
                int proid = 0;
                int start = 0;
                sql = "select YX_userid,YX_Proid,yx_orderstart from YX_OrderForm where yx_id=" + orderid + "";
                SqlDataReader dr = Exsql.Re_dr(sql);
                if (dr.Read())
                {
                    reid = Convert.ToInt32(dr["YX_userid"]);
                    proid = Convert.ToInt32(dr["YX_Proid"]);
                    start = Convert.ToInt32(dr["yx_orderstart"]);
                }
                dr.Close();
                // A missing order row gives start 0, so it also fails here. States 3 and above are
                // refused, so an order cannot be shipped twice.
                if (start != 2)
                {
                    ChangeHope.ChangeHope_fc.Show_Msg("此笔交易的当前状态不能进行此操作", "Pay_state_info.aspx?orderid=" + orderid + "&YX_proID=" + proid + "&usertype=" + usertype.ToString() + "");
                }
                else if (userid == reid)
                {

                    // Moves the order from 2 to 3. Shipping details posted in the same request
                    // were already stored by the insert at the top of Page_Load.
                    sql = "update YX_OrderForm set YX_OrderStart=3 where YX_ID=" + orderid + "";
                    Exsql.YX_ExecSql(sql);
                    ChangeHope.ChangeHope_fc.Show_Msg("发货成功", "Pay_state_info.aspx?orderid=" + orderid + "&YX_proID=" + proid + "&usertype=" + usertype.ToString());

                }
                else
                {
                    // Reached when the order is in state 2 but the current user is not its seller.
                    ChangeHope.ChangeHope_fc.Show_Msg("你不是卖家无权改变状态");
                }
            }
            catch (Exception)
            {
                ChangeHope.ChangeHope_fc.Show_Msg("连接失败");
            }
            finally
            {
                Exsql.Close();
            }
            return;
        }
        #endregion
        //**************************
        //***      买家收货      ***
        //**************************
        #region 判断买家收货
        else if (flag == "rel")
        {
            // Confirming receipt is the buyer's step and needs the order to be in exactly state 3,
            // after the seller has shipped.
            Exsql.Open();
            try
            {
                int reid=0;
                int proid=0;
                int start = 0;
                sql = "select yx_reuserid,YX_Proid,yx_orderstart from YX_OrderForm where yx_id=" + orderid + "";
                SqlDataReader dr = Exsql.Re_dr(sql);
                if(dr.Read())
                {
                    reid=Convert.ToInt32(dr["yx_reuserid"]);
                    proid=Convert.ToInt32(dr["YX_Proid"]);
                    start = Convert.ToInt32(dr["yx_orderstart"]);
                }
                dr.Close();
                if (start != 3)
                {
                    ChangeHope.ChangeHope_fc.Show_Msg("此笔交易的当前状态不能进行此操作", "Pay_state_info.aspx?orderid=" + orderid + "&YX_proID=" + proid + "");
                }
                else if (userid == reid)
                {

                    // Moves the order from 3 to 4. Reaching 5 is a separate step (falg=end) that
                    // either party may take.
                    sql = "update YX_OrderForm set YX_OrderStart=4 where YX_ID=" + orderid + "";
                    Exsql.YX_ExecSql(sql);
                    ChangeHope.ChangeHope_fc.Show_Msg("确认成功", "Pay_state_info.aspx?orderid=" + orderid + "&YX_proID=" + proid + "");

                }
                else
                {
                    // Reached when the order is shipped but the current user is not its buyer.
                    ChangeHope.ChangeHope_fc.Show_Msg("你不是买家无权改变状态");
                }
            }
            catch (Exception)
            {
                ChangeHope.ChangeHope_fc.Show_Msg("连接失败");
            }
            finally
            {
                Exsql.Close();
            }
            return;
        }
        #endregion
        //**********************
        //***      结束      ***
        //**********************
        #region 判断结束
        else if (flag == "end")
        {
            // proid and sumcount are read by column position and the rest by name. A missing order
            // row stops with the parameter-error message before anything changes.
            sql = "select yx_proid,yx_sumcount,YX_userid,YX_reuserid,yx_orderstart from yx_orderform where yx_id=" + orderid.ToString();
            SqlDataReader dr = Exsql.Re_dr(sql);
            if (!dr.Read())
            {
                dr.Close();
                ChangeHope.ChangeHope_fc.Show_Msg("参数错误");
                return;
            }
            int proid = Convert.ToInt32(dr[0]);
            int sumcount = Convert.ToInt32(dr[1]);
            int reid = Convert.ToInt32(dr["YX_reuserid"]);
            int sellerid = Convert.ToInt32(dr["YX_userid"]);
            int start = Convert.ToInt32(dr["yx_orderstart"]);
            dr.Close();
            // Either party may finish the trade, but only from state 4. Both checks return before
            // any update runs.
            if (userid != sellerid && userid != reid)
            {
                ChangeHope.ChangeHope_fc.Show_Msg("你不是买家或卖家无权改变状态");
                return;
            }
            if (start != 4)
            {
                ChangeHope.ChangeHope_fc.Show_Msg("此笔交易的当前状态不能进行此操作", "Pay_state_info.aspx?orderid=" + orderid + "&YX_proID=" + proid + "");
                return;
            }
            // The order is marked complete before reputation is credited, so a failure in the
            // credit updates leaves the order at state 5.
            Exsql.YX_ExecSql("update yx_orderform set yx_orderstart=5 where yx_id=" + orderid.ToString());
            //卖家和买家信誉度添加
            Exsql.YX_ExecSql("update YX_UserInfo set YX_credit=YX_credit+" + ConfigurationManager.AppSettings["SellerCreditStanding"] + " where YX_UserID=" + sellerid + "");
            // The seller's YX_credit and the buyer's YX_bcredit grow by amounts read from the
            // appSettings SellerCreditStanding and BuyerCreditStanding, which are pasted into the
            // SQL as text. For example, a setting of 1 turns a YX_credit of 10 into 11.
            Exsql.YX_ExecSql("update YX_UserInfo set YX_bcredit=YX_bcredit+" + ConfigurationManager.AppSettings["BuyerCreditStanding"] + " where YX_UserID=" + reid + "");
            Exsql.Close();
            // The redirect reloads this page for the same order, which then shows the completed
            // progress list.
            ChangeHope.ChangeHope_fc.Show_Msg("此笔交易已成功完成", "Pay_state_info.aspx?orderid=" + orderid + "&YX_proID=" + proid + "");
            return;
        }
        #endregion
        //*******************************
        //***      准备修改的状态      ***
        //*******************************
        #region 判断修改状态的状态
        SqlDataAdapter myda = new SqlDataAdapter("select yx_orderstart from yx_orderForm where yx_id=" + orderid.ToString(), Exsql.con);
        // Any plain view of the page moves a fresh order from state 0 to 1, so opening this page
        // is what makes an order payable. The query runs through a data adapter directly on
        // Exsql.con.
        DataSet orderds = new DataSet();
        myda.Fill(orderds);
        // A missing row (Rows.Count 0) is skipped, and the state is compared as text, so only a
        // stored 0 triggers the update.
        if (orderds.Tables[0].Rows.Count > 0 && orderds.Tables[0].Rows[0]["yx_orderstart"].ToString() == "0")
        {
            Exsql.Executesql("update yx_orderForm set yx_orderstart=1 where yx_id=" + orderid.ToString());
        }

        #endregion

        // Any non-empty usertype value, not only 1, selects the seller's view. The page's own
        // links pass usertype only for seller-side actions.
        if (Request["usertype"] != null && Request["usertype"] != "")
        {
            usertype = 1;
        }
        else
        {
            usertype = 0;
        }
        string action = "";

        //****************************
        //***      取得用户动作    ***
        //****************************
        #region 判断用户动作
        if (Request["action"] != null && Request["action"] != "")
        {
            action = Request["action"];
            // action=close returns the ordered quantity to stock and closes the order. It is
            // allowed only in state 1 and only for that order's seller or buyer.
            if (action == "close")
            {
                sql = "select yx_proid,yx_sumcount,yx_orderstart,yx_userid,yx_reuserid from yx_orderform where yx_id=" + orderid.ToString();
                SqlDataReader dr = Exsql.Re_dr(sql);
                // dr[2] is yx_orderstart, dr[3] the seller and dr[4] the buyer. Because &&
                // short-circuits, no column is converted when Read finds no row.
                if (dr.Read() && Convert.ToInt32(dr[2]) == 1 && (userid == Convert.ToInt32(dr[3]) || userid == Convert.ToInt32(dr[4])))
                {
                    int proid = Convert.ToInt32(dr[0]);
                    int sumcount = Convert.ToInt32(dr[1]);
                    dr.Close();
                    // Stock goes back up and sales come down by the ordered count. For example, a
                    // sumcount of 3 turns yx_kcnum 10 into 13 and yx_xsnum 5 into 2.
                    Exsql.YX_ExecSql("update yx_product set yx_kcnum =yx_kcnum+" + sumcount.ToString() + ",yx_xsnum=yx_xsnum-" + sumcount.ToString() + " where yx_id=" + proid.ToString());
                    // State 6 is the closed state. The rendering below shows every state outside 1
                    // to 5 as closed.
                    Exsql.YX_ExecSql("update yx_orderForm set yx_orderstart=6 where yx_id=" + orderid.ToString() + "");
                }
                dr.Close();
            }
        }
        #endregion
        // jyfss gives the plain payment-type label for pro_id. Further down it is compared with
        // the label for code 4 to decide whether manual state buttons are shown.
        string jyfsName = jyfss();
        string msginfo = "";
        // BankList opens and then closes Exsql by itself, so when it returns the connection is
        // closed.
        string guaopen = BankList();
        //************************
        //***      读取订单    ***
        //************************

        #region 读取订单信息
        sql = "select * from YX_OrderForm where yx_id=" + orderid.ToString() + "";
        // The whole select text is passed as the @str parameter (VarChar, size 500) to the ShowSql
        // procedure, so the statement must fit within 500 characters.
        ChangeHope.YX_sql.YX_ProceducreParameter[] paras = new ChangeHope.YX_sql.YX_ProceducreParameter[1];
        paras[0].L_dbtPType = SqlDbType.VarChar;
        paras[0].L_iPSize = 500;
        paras[0].L_obPValue = sql;
        paras[0].L_pdDirection = ParameterDirection.Input;
        paras[0].L_strPName = "@str";
        DataSet ds = Exsql.YX_PROCEDURE_DataSet("ShowSql", paras);
        DataTable mydt = ds.Tables[0];
        System.Text.StringBuilder proinfo = new System.Text.StringBuilder();
        string tdrow = "";
        string daddr = "";
        // The page renders only for the order's seller or buyer. Anyone else, or a missing order,
        // gets the parameter-error message and Response.End.
        if (mydt.Rows.Count > 0 && (userid == Convert.ToInt32(mydt.Rows[0]["yx_userid"]) || userid == Convert.ToInt32(mydt.Rows[0]["yx_reuserid"])))
        {
            DataRow dr = mydt.Rows[0];
            proinfo.Append("<TABLE width='100%' height=269 border=0 cellPadding=0 cellSpacing=0><TBODY>");
            proinfo.Append("<TR><TD align=right width=100 class=tdhead>商品名称：</TD><TD width=400 class=tdhead><A href=../../ShowProduct.aspx?YX_MID=" + dr["yx_proid"] + ">" + dr["yx_proname"] + "</A></TD></TR>");
            proinfo.Append("<TR><TD align=right class=tdhead>订单编号：</TD><TD class=tdhead>" + dr["yx_orderformid"] + "</TD></TR>");
            proinfo.Append("<TR><TD align=right class=tdhead>交易类型：</TD><TD class=tdhead>" + jyfs() + "</TD></TR>");
            proinfo.Append("<tr><td align=right class=tdhead valign=top>银行账号：</td><td class=tdhead>" + guaopen + "</td></tr>");
            // The unit price is derived as total divided by count, so 90 and 3 show 30. Both
            // values are doubles, so a count of 0 shows Infinity or NaN instead of throwing.
            proinfo.Append("<TR><TD align=right class=tdhead>商品总价：</TD><TD class=tdhead>" + dr["yx_sumprice"] + " 元(商品单价" + Convert.ToDouble(dr["yx_sumprice"]) / Convert.ToDouble(dr["yx_sumcount"]) + "元,商品数量 " + dr["yx_sumcount"] + " 个)</TD></TR>");
            proinfo.Append("<TR id=trAdj1 style=DISPLAY: none><TD align=right class=tdhead>调整金额：</TD><TD class=tdhead>0.00 元 </TD></TR>");
            // yx_dgoodsType 2 is labelled express delivery. Every other value, including 0, is
            // labelled surface mail.
            if (Convert.ToInt32(dr["yx_dgoodsType"]) == 2)
            {
                daddr = "快递";
            }
            else
            {
                daddr = "平邮";
            }
            proinfo.Append("<TR id=trMailFee style=DISPLAY: block><TD align=right class=tdhead>邮寄费用：</TD><TD class=tdhead>" + daddr + "&nbsp;" + dr["yx_dgoodsprice"] + " 元 </TD></TR>");
            // The amount due is the goods total plus postage, so 90 plus 10 shows 100. The same
            // sum is not used by the guaranteed payment, which charges yx_sumprice only.
            proinfo.Append("<TR><TD align=right class=tdhead>应付金额：</TD><TD class=tdhead>" + (Convert.ToDouble(dr["yx_sumprice"]) + Convert.ToDouble(dr["yx_dgoodsprice"])) + "　元  </TD></TR>");
            // The buyer's view (usertype 0) shows the seller's name and contact, and the seller's
            // view shows the buyer's.
            if (usertype == 0)
            {
                proinfo.Append("<TR><TD align=right class=tdhead>卖家信息：</TD><TD lass=tdhead class=tdhead>" + userinfo(Convert.ToInt32(dr["yx_userid"])) + "</TD></TR>");
            }
            else
            {
                proinfo.Append("<TR><TD align=right class=tdhead>买家信息：</TD><TD lass=tdhead class=tdhead>" + userinfo(Convert.ToInt32(dr["yx_reuserid"])) + "</TD></TR>");
            }
            // The shared connection is closed and reopened after the userinfo reads and before the
            // post-form read that state 3 performs.
            Exsql.Close();
            Exsql.Open();
            // The receive details are shown exactly as stored from the buyer's own entry, as the
            // orange reminder tells the viewer.
            proinfo.Append("<TR id=trRecvAddr style=DISPLAY: block><TD align=right class=tdhead>收货信息：</TD><TD class=tdhead><SPAN class=fontOrange \r\n            " +
                            "style=FONT-SIZE: 12px>【提醒：收货信息为买家自己填写】<BR></SPAN>" + dr["yx_rgoodsuser"] + "&nbsp;&nbsp;" + dr["yx_rgoodsaddr"] + "(" + dr["yx_rgoodscode"] + ")<BR>" +
                             dr["yx_userpromoble"] + "&nbsp;&nbsp;" + dr["yx_userpromoble"] + "&nbsp;&nbsp;</TD></TR>");
            proinfo.Append(" </TBODY></TABLE>");

            // zxzf builds the buyer's payment rows and zxzf2 the seller's. Both take the order's
            // product, state, external trade number and zfType.
            if (usertype == 0)
            {
                tdrow = "<tr><td bgcolor='#FFFFFF'>&nbsp;您已经在 " + dr["yx_orderdate"] + " 下单.</td></tr>";
                tdrow += zxzf(Convert.ToInt32(dr["yx_proid"]), Convert.ToInt32(dr["yx_orderstart"]), dr["yx_zfborderid"].ToString(), Convert.ToInt32(dr["yx_zfType"]));
            }
            else
            {
                tdrow = "<tr><td bgcolor='#FFFFFF'>&nbsp;下单日期 " + dr["yx_orderdate"] + " .</td></tr>";
                tdrow += zxzf2(Convert.ToInt32(dr["yx_proid"]), Convert.ToInt32(dr["yx_orderstart"]), dr["yx_zfborderid"].ToString(), Convert.ToInt32(dr["yx_zfType"]));
            }
            // In the progress list, finished steps go inside a red block marked √ and pending
            // steps follow marked ×. msginfo receives the status headline used in the template.
            tdrow += "<tr><td bgcolor='#FFFFFF'  align=left class=tdhead><b>订单流程</b><font size=\"2px\">【红色表示已执行流程】</font>：<br><br>";
            if (Convert.ToInt32(dr["yx_orderstart"]) == 1)
            {
                if (usertype == 1)
                {
                    // State 1 in the seller's view waits for the buyer's payment, while the
                    // buyer's view below asks the buyer to pay.
                    tdrow += "×等待买家付款<br>";
                    msginfo = "等待买家付款";
                }
                else
                {
                    tdrow += "×请买家付款<br>";
                    msginfo = "买家付款";
                }
                tdrow += "×等待卖家发货<br>";
                tdrow += "×等待买家确认<br>";
                tdrow += "×交易完成<br>";
            }
            else if (Convert.ToInt32(dr["yx_orderstart"]) == 2)
            {
                // State 2: payment is done, so the seller is prompted to ship and the buyer waits.
                tdrow += "<div style='color:#ff0000;font-size:14px'>√买家已付款</div>";
                if (usertype == 1)
                {
                    tdrow += "×请卖家发货<br>";
                    msginfo = "卖家发货";
                }
                else
                {
                    tdrow += "×等待卖家发货<br>";
                    msginfo = "等待卖家发货";
                }
                tdrow += "×等待买家确认<br>";
                tdrow += "×交易完成<br>";
            }
            else if (Convert.ToInt32(dr["yx_orderstart"]) == 3)
            {
                // State 3: payment and shipping are done, and the next step belongs to the buyer.
                tdrow += "<div style='color:#ff0000;font-size:14px'>√买家已付款<br>";
                tdrow += "√卖家已发货</div>";
                if (usertype == 1)
                {
                    tdrow += "×等待买家确认<br>";
                    msginfo = "等待买家确认";
                }
                else
                {
                    tdrow += "×请买家确认<br>";
                    msginfo = "买家确认";
                }
                tdrow += "×交易完成<br>";
            }
            else if (Convert.ToInt32(dr["yx_orderstart"]) == 4)
            {
                // State 4: receipt is confirmed and only finishing remains, which either side may
                // do.
                tdrow += "<div style='color:#ff0000;font-size:14px'>√买家已付款<br>";
                tdrow += "√卖家已发货<br>";
                tdrow += "√买家已确认收货<br></div>";
                tdrow += "×交易完成";
                msginfo = "交易完成";
            }
            else if (Convert.ToInt32(dr["yx_orderstart"]) == 5)
            {
                // State 5: all four steps appear as done.
                tdrow += "<div style='color:#ff0000;font-size:14px'>√买家已付款<br>";
                tdrow += "√卖家已发货<br>";
                tdrow += "√买家已确认收货<br>";
                tdrow += "√交易已完成</div><br>";
                msginfo = "交易已完成";
            }
            else
            {
                // Every other state, including 6 set by action=close, shows the trade as closed.
                tdrow += "<div align=center style='color:#ff6600;font-size:14px'>√交易已关闭</a><br>";
                msginfo = "此笔交易已关闭";
            }
            tdrow += "</td></tr>";
            // Manual state buttons are offered for every payment type except code 4, whose label
            // jyfss returns. For code 4 only the rows from zxzf or zxzf2 drive the flow.
            if (jyfsName != "支付宝支付")
            {
                tdrow += "<tr><td align=left>此商品非支付宝支付，请按交易流程改变此次交易的状态：</td></tr>";
                switch (Convert.ToInt32(dr["yx_orderstart"]))
                {
                    // State 1: the buyer's view gets a mark-as-paid button (falg=otherpay), and
                    // both views get a close button (action=close).
                    case 1:
                        tdrow += "<tr><td align=center>";
                        if (usertype == 0)
                        {
                            tdrow += "<input type=\"button\" name=\"btn1\" onclick=\"javascript:location.href='Pay_state_info.aspx?orderid=" + orderid.ToString() + "&YX_proID=" + pro_id.ToString() + "&falg=otherpay';\" value=\"买家付款\" style=\"cursor:hand\" />";
                        }

                        tdrow += " <input type=\"button\" name=\"btn2\" onclick=\"javascript:location.href='Pay_state_info.aspx?orderid=" + orderid.ToString() + "&YX_proID=" + pro_id.ToString() + "&action=close';\" value=\"关闭交易\" style=\"cursor:hand\" /></td></tr>";
                        break;
                    case 2:
                        tdrow += "<tr><td align=center>";
                        // State 2 in the seller's view shows a form for ship date, arrival date,
                        // carrier and an urgent phone. Its script checks that all four are filled
                        // and then posts to this page with falg=send.
                        if (usertype == 1)
                        {
                            tdrow += "<script>\n";
                            tdrow += " function ydsubmit(ydfrm) \n";
                            tdrow += " { \n";
                            tdrow += " var fhsj = ydfrm.elements['fhsj'];\n";
                            tdrow += " var dhsj = ydfrm.elements['dhsj'];\n";
                            tdrow += " var ydgs = ydfrm.elements['ydgs'];\n";
                            tdrow += " var lxfs = ydfrm.elements['lxfs'];\n";
                            tdrow += " if(fhsj.value == '')\n";
                            tdrow += " { alert('请输入发货时间');fhsj.focus(); return false; }\n";
                            tdrow += " if(dhsj.value == '')\n";
                            tdrow += " { alert('请输入到货时间');dhsj.focus();return false; }\n";
                            tdrow += " if(ydgs.value == '')\n";
                            tdrow += " { alert('请输入邮递公司名称'); ydgs.focus(); return false; }\n";
                            tdrow += " if(lxfs.value == '')\n";
                            tdrow += " { alert('请输入紧急联系电话');lxfs.focus();return false; }\n";
                            // The form's action is set only after validation. This is what sends
                            // the four fields and falg=send in one request, so the top-of-page
                            // insert runs before the state change.
                            tdrow += " ydfrm.action=\"Pay_state_info.aspx?orderid=" + orderid.ToString() + "&YX_proID=" + pro_id.ToString() + "&falg=send&usertype=" + usertype.ToString() + "\";\n";
                            tdrow += " ydfrm.submit();\n";
                            tdrow += " return false; \n";
                            tdrow += " } \n";
                            tdrow += "</script>";
                            tdrow += "<form id=\"ydfrm\" name=\"ydfrm\" method=\"post\">";
                            tdrow += "<table width=\"100%\"><tr><td width=\"40%\">发货时间：</td><td width=\"60%\"><input id=\"fhsj\" type=\"text\" name=\"fhsj\" readonly onclick=\"setday(this)\" style=\"cursor:hand\" /></td></tr>";
                            tdrow += "<tr><td>到货时间：</td><td><input id=\"dhsj\" type=\"text\" name=\"dhsj\" readonly onclick=\"setday(this)\" style=\"cursor:hand\" /></td></tr>";
                            tdrow += "<tr><td>邮递公司：</td><td><input id=\"ydgs\" type=\"text\" name=\"ydgs\" /></td></tr>";
                            tdrow += "<tr><td>紧急电话：</td><td><input id=\"lxfs\" type=\"text\" name=\"lxfs\" /></td></tr></table>";
                            tdrow += "<input type=\"button\" name=\"btn2\" onClick=\"javascript:ydsubmit(document.forms['ydfrm'])\" value=\"卖家发货\" style=\"cursor:hand\" /></form>";
                        }
                        else
                        {
                            tdrow += "<font color=red>请等待卖家发货！</font>";
                        }
                        tdrow += "</td></tr>";
                        break;
                    case 3:
                        tdrow += "<tr><td align=center>";

                        // State 3 shows the stored shipping details read-only to both parties. The
                        // values are HTML-encoded, and the fields stay empty when no post-form row
                        // exists.
                        string postsql = "select * from yx_postform where yx_orderid=" + orderid.ToString() + "";
                        string fhsj = "";
                        string dhsj = "";
                        string ydgs = "";
                        string lxfs = "";
                        SqlDataReader mydr = Exsql.Re_dr(postsql);
                        if (mydr.Read())
                        {
                            fhsj = Server.HtmlEncode(mydr["yx_fhsj"].ToString());
                            dhsj = Server.HtmlEncode(mydr["yx_dhsj"].ToString());
                            ydgs = Server.HtmlEncode(mydr["yx_ydgs"].ToString());
                            lxfs = Server.HtmlEncode(mydr["yx_lxfs"].ToString());
                        }
                        mydr.Close();

                        if (usertype == 0)
                        {
                            tdrow += "<table width=\"100%\"><tr><td width=\"40%\">发货时间：</td><td width=\"60%\"><input id=\"fhsj1\" type=\"text\" readonly name=\"fhsj1\" value=\"" + fhsj + "\" /></td></tr>";
                            tdrow += "<tr><td>到货时间：</td><td><input id=\"dhsj1\" type=\"text\" readonly name=\"dhsj1\" value=\"" + dhsj + "\" /></td></tr>";
                            tdrow += "<tr><td>邮递公司：</td><td><input id=\"ydgs1\" type=\"text\" readonly name=\"ydgs1\" value=\"" + ydgs + "\" /></td></tr>";
                            tdrow += "<tr><td>紧急电话：</td><td><input id=\"lxfs1\" type=\"text\" readonly name=\"lxfs1\" value=\"" + lxfs + "\" /></td></tr></table>";
                            // Only the buyer's view gets the confirm-receipt button (falg=rel).
                            // The seller's view gets a waiting notice instead.
                            tdrow += "<input type=\"button\" name=\"btn3\" onclick=\"javascript:location.href='Pay_state_info.aspx?orderid=" + orderid.ToString() + "&YX_proID=" + pro_id.ToString() + "&falg=rel';\" value=\"买家确认\" style=\"cursor:hand\" />";
                        }
                        else
                        {
                            tdrow += "<table width=\"100%\"><tr><td width=\"40%\">发货时间：</td><td width=\"60%\"><input id=\"fhsj1\" type=\"text\" readonly name=\"fhsj1\" value=\"" + fhsj + "\" /></td></tr>";
                            tdrow += "<tr><td>到货时间：</td><td><input id=\"dhsj1\" type=\"text\" readonly name=\"dhsj1\" value=\"" + dhsj + "\" /></td></tr>";
                            tdrow += "<tr><td>邮递公司：</td><td><input id=\"ydgs1\" type=\"text\" readonly name=\"ydgs1\" value=\"" + ydgs + "\" /></td></tr>";
                            tdrow += "<tr><td>紧急电话：</td><td><input id=\"lxfs1\" type=\"text\" readonly name=\"lxfs1\" value=\"" + lxfs + "\" /></td></tr></table>";
                            tdrow += "<font color=red>请等待买家确认！</font>";
                        }
                        tdrow += "</td></tr>";
                        break;
                    // State 4: both views get a finish button that sends falg=end. The seller's
                    // link also adds usertype.
                    case 4:
                        if (usertype == 0)
                        {
                            tdrow += "<tr><td align=center><input type=\"button\" name=\"btn5\" onclick=\"javascript:location.href='Pay_state_info.aspx?orderid=" + orderid.ToString() + "&YX_proID=" + pro_id.ToString() + "&falg=end';\" value=\"完成交易\" style=\"cursor:hand\" /></td></tr>";
                        }
                        else
                        {
                            tdrow += "<tr><td align=center><input type=\"button\" name=\"btn5\" onclick=\"javascript:location.href='Pay_state_info.aspx?orderid=" + orderid.ToString() + "&YX_proID=" + pro_id.ToString() + "&falg=end&usertype=" + usertype.ToString() + "';\" value=\"完成交易\" style=\"cursor:hand\" /></td></tr>";
                        }
                        break;
                    case 5:
                        tdrow += "<tr><td align=center><font color=red>您好！此笔交易已成功完成！</font></td></tr>";
                        break;
                    default:
                        tdrow += "<tr><td align=center><font color=red>您好！此笔交易已关闭！</font></td></tr>";
                        break;
                }
            }
        }
        else
        {
            Exsql.Close();
            ChangeHope.ChangeHope_fc.Show_Msg("参数错误");
            // Response.End stops the request, so the template is never rendered for an
            // unauthorised viewer or a missing order.
            Response.End();
        }
        Exsql.Close();
        #endregion
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        ChangeHope.ChangeHope_CMS CmsMaster = new ChangeHope_CMS();
        CHP.Pages.ArticleCMS My_acms = new CHP.Pages.ArticleCMS();
        // The Pay_state_info template goes through the ArticleCMS and ChangeHope_CMS tag passes
        // first. The page-specific placeholders are replaced only after those passes.
        string html = CmsMaster.GetAllTag("Pay_state_info");
        html = My_acms.GetUserTag(html);
        html = My_acms.ReplaceHtmlTag(html);
        html = CmsMaster.GetUserTag(html);
        html = CmsMaster.ReplaceHtmlTag(html);
        html = CmsMaster.GetStaticTag(html);
        // {$YX_OrderInfo$} receives the summary table and {$YX_czts$} the payment and progress
        // rows. {$Hope_Jyzt$} and then {$Hope_Context$} both receive the status headline.
        html = html.Replace("{$YX_OrderInfo$}", proinfo.ToString());
        html = html.Replace("{$YX_czts$}", tdrow);
        html = html.Replace("{$Hope_Jyzt$}", msginfo);
        sb.Append(html);
        sb.Replace("{$Hope_Context$}", msginfo);
        sb.Replace("{$Hope_Brand$}", "");
        sb.Replace("{$Hope_Type$}", "商品购买流程");
        sb.Replace("{$Hope_Skin$}", CmsMaster.SitSkinName());
        // The finished HTML is written straight into the response as one string.
        Response.Write(sb.ToString());
    }

    #region 计算交易类型
    /// <summary>
    /// 计算交易类型
    /// </summary>
    public string jyfs()
    {
        // cod is the product's trade code for pro_id, and gua is the site-wide guarantee setting
        // read from YX_WebInfo.
        int cod = Exsql.YX_Execint("select yx_jyfs from yx_product where yx_id=" + pro_id.ToString() + "");
        int gua = Exsql.YX_Execint("select yx_guaopen from YX_WebInfo");
        string jyfs = "";
        // When gua is 0 only the guarantee label is shown. Otherwise the product's payment type is
        // named, and gua 1 appends the red guarantee label, so cod 2 with gua 1 shows cash on
        // delivery followed by the guarantee mark. A code outside 1 to 6 gives no type name.
        if (gua == 0)
        {
            jyfs +="<font color=red>官方担保</font>";
        }
        else
        {
            if (cod == 1)
            {
                jyfs += "款到发货";
            }
            else if (cod == 2)
            {
                jyfs += "货到付款";
            }
            else if (cod == 3)
            {
                jyfs += "见商品详情描述";
            }
            else if (cod == 4)
            {
                jyfs += "支付宝支付";
            }
            else if (cod == 5)
            {
                jyfs += "网银在线支付";
            }
            else if (cod == 6)
            {
                jyfs += "财付通支付";
            }
            if (gua == 1)
            {
                jyfs += "&nbsp;&nbsp;&nbsp;<font color=red>官方担保</font>";
            }
        }

        return jyfs;
    }

    /// <summary>
    /// Uses the same code-to-label mapping as jyfs but ignores the guarantee setting. A code
    /// outside 1 to 6 gives an empty string, which never equals the code 4 label, so those products
    /// still get manual state buttons.
    /// </summary>
    public string jyfss()
    {
        int cod = Exsql.YX_Execint("select yx_jyfs from yx_product where yx_id=" + pro_id.ToString() + "");

        string jyfs = "";
        if (cod == 1)
        {
            jyfs += "款到发货";
        }
        else if (cod == 2)
        {
            jyfs += "货到付款";
        }
        else if (cod == 3)
        {
            jyfs += "见商品详情描述";
        }
        else if (cod == 4)
        {
            jyfs += "支付宝支付";
        }
        else if (cod == 5)
        {
            jyfs += "网银在线支付";
        }
        else if (cod == 6)
        {
            jyfs += "财付通支付";
        }
        return jyfs;
    }
    #endregion

    #region 计算在线交易
    /// <summary>
    /// 计算在线交易
    /// </summary>
    public string zxzf(int proid, int start, string zfborderid, int zftype)
    {
        // The trade code is looked up from the proid argument, while the payment links below carry
        // the pro_id field and the orderid field.
        string sql = "select yx_jyfs from yx_product where yx_id=" + proid + "";
        int gua = Exsql.YX_Execint("select yx_guaopen from YX_WebInfo");
        int cod = 0;
        SqlDataReader dr = Exsql.Re_dr(sql);
        if (dr.Read())
        {
            cod = Convert.ToInt32(dr[0]);
        }
        dr.Close();
        string zxzf = "";
        string guarzf = "";
        if (gua == 0)
        {
            // When gua is 0 the only option is this page's guarantee link, whatever the order's
            // state.
            zxzf = "<tr><td bgcolor=#FFFFFF><div class='font14 b' style='BACKGROUND: url(../images/pay_btn_show.gif) no-repeat center 50%; COLOR: #fff; PADDING-TOP: 10px; HEIGHT: 25px; TEXT-ALIGN: center'><a href=?falg=update&orderid=" + orderid + ">官方担保</a></div></td></tr>";
        }
        else
        {
            if (gua == 1)
            {
                // When gua is 1, guarzf holds the guarantee button and is appended after each
                // state 1 payment button, so the buyer can choose either route. When gua is 2 it
                // stays empty.
                guarzf = "<div class='font14 b' style='BACKGROUND: url(../images/pay_btn_show.gif) no-repeat center 50%; COLOR: #fff; PADDING-TOP: 10px; HEIGHT: 25px; TEXT-ALIGN: center'><a href=?falg=update&orderid=" + orderid + ">官方担保</a></div>";
                if (cod == 4)
                {
                    // For code 4, zftype 0 means the external payment route was used, and the
                    // links open that service's trade pages by zfborderid. zftype 1, set by the
                    // guarantee or offline branches, uses this page's falg links instead.
                    if (start == 1)
                    {
                        zxzf += "<tr><td bgcolor=#FFFFFF><div class='font14 b' style='BACKGROUND: url(../images/pay_btn_show.gif) no-repeat center 50%; COLOR: #fff; PADDING-TOP: 10px; HEIGHT: 25px; TEXT-ALIGN: center'><a href=../payonline/Alipay/StandardPay.aspx?yx_id=" + orderid + "&YX_proID=" + pro_id + " target=_blank>支付宝支付</a></div>" + guarzf + "</td></tr>";
                    }
                    else if (start == 2 && zftype == 0)
                    {
                        zxzf += "<tr><td bgcolor=#FFFFFF><div class='font14 b' style='BACKGROUND: url(../images/pay_btn_show.gif) no-repeat center 50%; COLOR: #fff; PADDING-TOP: 10px; HEIGHT: 25px; TEXT-ALIGN: center'><a href=https://www.alipay.com/trade/query_trade_detail.htm?trade_no=" + zfborderid + " target=_blank>查看</a></div></td></tr>";
                    }
                    else if (start == 3 && zftype == 0)
                    {
                        zxzf += "<tr><td bgcolor=#FFFFFF><div class='font14 b' style='BACKGROUND: url(../images/pay_btn_show.gif) no-repeat center 50%; COLOR: #fff; PADDING-TOP: 10px; HEIGHT: 25px; TEXT-ALIGN: center'><a href=https://www.alipay.com/trade/dealing_got_products.htm?trade_no=" + zfborderid + " target=_blank>确认收货</a></div></td></tr>";
                    }
                    else if (start == 2 && zftype == 1)
                    {
                        // The link is query-only, so it targets this page but carries no YX_proID,
                        // and pro_id is 0 on that request.
                        zxzf += "<tr><td bgcolor=#FFFFFF><div class='font14 b' style='BACKGROUND: url(../images/pay_btn_show.gif) no-repeat center 50%; COLOR: #fff; PADDING-TOP: 10px; HEIGHT: 25px; TEXT-ALIGN: center'><a href=?falg=send&orderid=" + orderid + ">卖家发货</a></div></td></tr>";
                    }
                    else if (start == 3 && zftype == 1)
                    {
                        zxzf += "<tr><td bgcolor=#FFFFFF><div class='font14 b' style='BACKGROUND: url(../images/pay_btn_show.gif) no-repeat center 50%; COLOR: #fff; PADDING-TOP: 10px; HEIGHT: 25px; TEXT-ALIGN: center'><a href=?falg=rel&orderid=" + orderid + ">确认收货</a></div></td></tr>";
                    }
                    else if (start == 4 && zftype == 0)
                    {
                        zxzf += "<tr><td bgcolor=#FFFFFF><div class='font14 b' style='BACKGROUND: url(../images/pay_btn_show.gif) no-repeat center 50%; COLOR: #fff; PADDING-TOP: 10px; HEIGHT: 25px; TEXT-ALIGN: center'><a href=https://www.alipay.com/trade/query_trade_detail.htm?trade_no=" + zfborderid + " target=_blank>交易完成</a></div></td></tr>";
                    }
                    else if (start == 4 && zftype == 1)
                    {
                        zxzf += "<tr><td bgcolor=#FFFFFF><div class='font14 b' style='BACKGROUND: url(../images/pay_btn_show.gif) no-repeat center 50%; COLOR: #fff; PADDING-TOP: 10px; HEIGHT: 25px; TEXT-ALIGN: center'>交易完成</div></td></tr>";
                    }
                }
                else if (cod == 5)
                {
                    // Code 5 has no external follow-up pages. After state 1, rows appear only when
                    // zftype is 1, and they use this page's ship and confirm links.
                    if (start == 1)
                    {
                        zxzf += "<tr><td bgcolor=#FFFFFF><div class='font14 b' style='BACKGROUND: url(../images/pay_btn_show.gif) no-repeat center 50%; COLOR: #fff; PADDING-TOP: 10px; HEIGHT: 25px; TEXT-ALIGN: center'><a href=../payonline/chinabank/Send.aspx?falg=user&v_oid=" + orderid + " target=_blank>网银在线</a></div>" + guarzf + "</td></tr>";
                    }
                    else if (start == 2 && zftype == 1)
                    {
                        zxzf += "<tr><td bgcolor=#FFFFFF><div class='font14 b' style='BACKGROUND: url(../images/pay_btn_show.gif) no-repeat center 50%; COLOR: #fff; PADDING-TOP: 10px; HEIGHT: 25px; TEXT-ALIGN: center'><a href=?falg=send&orderid=" + orderid + ">卖家发货</a></div></td></tr>";
                    }
                    else if (start == 3 && zftype == 1)
                    {
                        zxzf += "<tr><td bgcolor=#FFFFFF><div class='font14 b' style='BACKGROUND: url(../images/pay_btn_show.gif) no-repeat center 50%; COLOR: #fff; PADDING-TOP: 10px; HEIGHT: 25px; TEXT-ALIGN: center'><a href=?falg=rel&orderid=" + orderid + ">确认收货</a></div></td></tr>";
                    }
                    else if (start == 4 && zftype == 1)
                    {
                        zxzf += "<tr><td bgcolor=#FFFFFF><div class='font14 b' style='BACKGROUND: url(../images/pay_btn_show.gif) no-repeat center 50%; COLOR: #fff; PADDING-TOP: 10px; HEIGHT: 25px; TEXT-ALIGN: center'>交易完成</div></td></tr>";
                    }
                }
                else if (cod == 6)
                {
                    if (start == 1)
                    {
                        // PayType decides which buttons appear from the seller's configuration.
                        // Shop gives the instant-transfer button, Qq the escrow one, True both,
                        // and False none.
                        cfttype cfType = PayType();
                        if (cfType == cfttype.Shop)
                            zxzf += "<tr><td bgcolor=#FFFFFF><div class='font14 b' style='BACKGROUND: url(../images/pay_btn_show.gif) no-repeat center 50%; COLOR: #fff; PADDING-TOP: 10px; HEIGHT: 25px; TEXT-ALIGN: center'><a href=../payonline/tenpay_md5/md5_pay.aspx?type=1&id=" + orderid + " target=_blank title=\"(即时到账)\">财付通</a></div>" + guarzf + "</td></tr>";
                        else if (cfType == cfttype.Qq)
                            zxzf += "<tr><td bgcolor=#FFFFFF><div class='font14 b' style='BACKGROUND: url(../images/pay_btn_show.gif) no-repeat center 50%; COLOR: #fff; PADDING-TOP: 20px; HEIGHT: 25px; TEXT-ALIGN: center'><a href=../payonline/tenpay_med/md5_pay.aspx?type=1&id=" + orderid + " target=_blank title=\"(中介担保)\">财付通</a></div>" + guarzf + "</td></tr>";
                        else if (cfType == cfttype.True)
                        {
                            zxzf += "<tr><td bgcolor=#FFFFFF><div class='font14 b' style='BACKGROUND: url(../images/pay_btn_show.gif) no-repeat center 50%; COLOR: #fff; PADDING-TOP: 20px; HEIGHT: 25px; TEXT-ALIGN: center'><a href=../payonline/tenpay_md5/md5_pay.aspx?type=1&id=" + orderid + " target=_blank title=\"(即时到账)\">财付通</a></div>" + guarzf + "</td></tr>";
                            zxzf += "<tr><td bgcolor=#FFFFFF><div class='font14 b' style='BACKGROUND: url(../images/pay_btn_show.gif) no-repeat center 50%; COLOR: #fff; PADDING-TOP: 20px; HEIGHT: 25px; TEXT-ALIGN: center'><a href=../payonline/tenpay_med/md5_pay.aspx?type=1&id=" + orderid + " target=_blank title=\"(中介担保)\">财付通</a></div>" + guarzf + "</td></tr>";
                        }
                    }
                    else if (start == 2)
                    {
                        // After state 1, code 6 ignores zftype and always uses this page's falg
                        // links.
                        zxzf += "<tr><td bgcolor=#FFFFFF><div class='font14 b' style='BACKGROUND: url(../images/pay_btn_show.gif) no-repeat center 50%; COLOR: #fff; PADDING-TOP: 10px; HEIGHT: 25px; TEXT-ALIGN: center'><a href=?falg=send&orderid=" + orderid + ">卖家发货</a></div></td></tr>";
                    }
                    else if (start == 3)
                    {
                        zxzf += "<tr><td bgcolor=#FFFFFF><div class='font14 b' style='BACKGROUND: url(../images/pay_btn_show.gif) no-repeat center 50%; COLOR: #fff; PADDING-TOP: 10px; HEIGHT: 25px; TEXT-ALIGN: center'><a href=?falg=rel&orderid=" + orderid + ">确认收货</a></div></td></tr>";
                    }
                    else if (start == 4)
                    {
                        zxzf += "<tr><td bgcolor=#FFFFFF><div class='font14 b' style='BACKGROUND: url(../images/pay_btn_show.gif) no-repeat center 50%; COLOR: #fff; PADDING-TOP: 10px; HEIGHT: 25px; TEXT-ALIGN: center'>交易完成</div></td></tr>";
                    }
                }
                else
                {
                    // Any other code under gua 1 replaces the output with the guarantee link and a
                    // reminder that recommends the guarantee.
                    zxzf = "<tr><td bgcolor=#FFFFFF><div class='font14 b' style='BACKGROUND: url(../images/pay_btn_show.gif) no-repeat center 50%; COLOR: #fff; PADDING-TOP: 10px; HEIGHT: 25px; TEXT-ALIGN: center'><a href=?falg=update&orderid=" + orderid + ">官方担保</a></div></td></tr>";
                    zxzf += "<tr><td bgcolor=#FFFFFF><img src=../images/warning_mini.jpg>提醒：网络交易有风险，推荐您使用官方担保进行交易！</td></tr>";
                }
            }
            else if (gua == 2)
            {
                // When gua is 2 the same codes and states are handled, but guarzf is empty, so
                // nothing is appended after the state 1 payment buttons.
                if (cod == 4)
                {
                    if (start == 1)
                    {
                        zxzf += "<tr><td bgcolor=#FFFFFF><div class='font14 b' style='BACKGROUND: url(../images/pay_btn_show.gif) no-repeat center 50%; COLOR: #fff; PADDING-TOP: 20px; HEIGHT: 25px; TEXT-ALIGN: center'><a href=../payonline/Alipay/StandardPay.aspx?yx_id=" + orderid + "&YX_proID=" + pro_id + " target=_blank  target=_blank>支付宝支付</a></div>" + guarzf + "</td></tr>";
                    }
                    else if (start == 2 && zftype == 0)
                    {
                        zxzf += "<tr><td bgcolor=#FFFFFF><div class='font14 b' style='BACKGROUND: url(../images/pay_btn_show.gif) no-repeat center 50%; COLOR: #fff; PADDING-TOP: 20px; HEIGHT: 25px; TEXT-ALIGN: center'><a href=https://www.alipay.com/trade/seller_send_goods.htm?trade_no=" + zfborderid + " target=_blank>点击发货</a></div></td></tr>";
                    }
                    else if (start == 3 && zftype == 0)
                    {
                        zxzf += "<tr><td bgcolor=#FFFFFF><div class='font14 b' style='BACKGROUND: url(../images/pay_btn_show.gif) no-repeat center 50%; COLOR: #fff; PADDING-TOP: 20px; HEIGHT: 25px; TEXT-ALIGN: center'><a href=https://www.alipay.com/trade/query_trade_detail.htm?trade_no=" + zfborderid + " target=_blank>查看</a></div></td></tr>";
                    }
                    else if (start == 2 && zftype == 1)
                    {
                        zxzf += "<tr><td bgcolor=#FFFFFF><div class='font14 b' style='BACKGROUND: url(../images/pay_btn_show.gif) no-repeat center 50%; COLOR: #fff; PADDING-TOP: 10px; HEIGHT: 25px; TEXT-ALIGN: center'><a href=?falg=send&orderid=" + orderid + ">卖家发货</a></div></td></tr>";
                    }
                    else if (start == 3 && zftype == 1)
                    {
                        zxzf += "<tr><td bgcolor=#FFFFFF><div class='font14 b' style='BACKGROUND: url(../images/pay_btn_show.gif) no-repeat center 50%; COLOR: #fff; PADDING-TOP: 10px; HEIGHT: 25px; TEXT-ALIGN: center'><a href=?falg=rel&orderid=" + orderid + ">确认收货</a></div></td></tr>";
                    }
                    else if (start == 4 && zftype == 0)
                    {
                        zxzf += "<tr><td bgcolor=#FFFFFF><div class='font14 b' style='BACKGROUND: url(../images/pay_btn_show.gif) no-repeat center 50%; COLOR: #fff; PADDING-TOP: 20px; HEIGHT: 25px; TEXT-ALIGN: center'><a href=https://www.alipay.com/trade/query_trade_detail.htm?trade_no=" + zfborderid + " target=_blank>交易完成</a></div></td></tr>";
                    }
                    else if (start == 4 && zftype == 1)
                    {
                        zxzf += "<tr><td bgcolor=#FFFFFF><div class='font14 b' style='BACKGROUND: url(../images/pay_btn_show.gif) no-repeat center 50%; COLOR: #fff; PADDING-TOP: 10px; HEIGHT: 25px; TEXT-ALIGN: center'>交易完成</div></td></tr>";
                    }
                }
                else if (cod == 5)
                {
                    if (start == 1)
                    {
                        zxzf += "<tr><td bgcolor=#FFFFFF><div class='font14 b' style='BACKGROUND: url(../images/pay_btn_show.gif) no-repeat center 50%; COLOR: #fff; PADDING-TOP: 20px; HEIGHT: 25px; TEXT-ALIGN: center'><a href=../payonline/chinabank/Send.aspx?falg=user&v_oid=" + orderid + " target=_blank  target=_blank>网银支付</a></div>" + guarzf + "</td></tr>";
                    }
                    else if (start == 2)
                    {
                        zxzf += "<tr><td bgcolor=#FFFFFF><div class='font14 b' style='BACKGROUND: url(../images/pay_btn_show.gif) no-repeat center 50%; COLOR: #fff; PADDING-TOP: 10px; HEIGHT: 25px; TEXT-ALIGN: center'><a href=?falg=send&orderid=" + orderid + ">卖家发货</a></div></td></tr>";
                    }
                    else if (start == 3)
                    {
                        zxzf += "<tr><td bgcolor=#FFFFFF><div class='font14 b' style='BACKGROUND: url(../images/pay_btn_show.gif) no-repeat center 50%; COLOR: #fff; PADDING-TOP: 10px; HEIGHT: 25px; TEXT-ALIGN: center'><a href=?falg=rel&orderid=" + orderid + ">确认收货</a></div></td></tr>";
                    }
                    else if (start == 4)
                    {
                        zxzf += "<tr><td bgcolor=#FFFFFF><div class='font14 b' style='BACKGROUND: url(../images/pay_btn_show.gif) no-repeat center 50%; COLOR: #fff; PADDING-TOP: 10px; HEIGHT: 25px; TEXT-ALIGN: center'>交易完成</div></td></tr>";
                    }
                }
                else if (cod == 6)
                {
                    // In this block PayType is queried for every state, but its result is used
                    // only when start is 1.
                    cfttype cfType = PayType();
                    if (start == 1)
                    {
                        if (cfType == cfttype.Shop)
                            zxzf += "<tr><td bgcolor=#FFFFFF><div class='font14 b' style='BACKGROUND: url(../images/pay_btn_show.gif) no-repeat center 50%; COLOR: #fff; PADDING-TOP: 10px; HEIGHT: 25px; TEXT-ALIGN: center'><a href=../payonline/tenpay_md5/md5_pay.aspx?type=1&id=" + orderid + " target=_blank title=\"(即时到账)\">财付通</a></div>" + guarzf + "</td></tr>";
                        else if (cfType == cfttype.Qq)
                            zxzf += "<tr><td bgcolor=#FFFFFF><div class='font14 b' style='BACKGROUND: url(../images/pay_btn_show.gif) no-repeat center 50%; COLOR: #fff; PADDING-TOP: 20px; HEIGHT: 25px; TEXT-ALIGN: center'><a href=../payonline/tenpay_med/md5_pay.aspx?type=1&id=" + orderid + " target=_blank title=\"(中介担保)\">财付通</a></div>" + guarzf + "</td></tr>";
                        else if (cfType == cfttype.True)
                        {
                            zxzf += "<tr><td bgcolor=#FFFFFF><div class='font14 b' style='BACKGROUND: url(../images/pay_btn_show.gif) no-repeat center 50%; COLOR: #fff; PADDING-TOP: 20px; HEIGHT: 25px; TEXT-ALIGN: center'><a href=../payonline/tenpay_md5/md5_pay.aspx?type=1&id=" + orderid + " target=_blank title=\"(即时到账)\">财付通</a></div>" + guarzf + "</td></tr>";
                            zxzf += "<tr><td bgcolor=#FFFFFF><div class='font14 b' style='BACKGROUND: url(../images/pay_btn_show.gif) no-repeat center 50%; COLOR: #fff; PADDING-TOP: 20px; HEIGHT: 25px; TEXT-ALIGN: center'><a href=../payonline/tenpay_med/md5_pay.aspx?type=1&id=" + orderid + " target=_blank title=\"(中介担保)\">财付通</a></div>" + guarzf + "</td></tr>";
                        }
                    }
                    else if (start == 2)
                    {
                        zxzf += "<tr><td bgcolor=#FFFFFF><div class='font14 b' style='BACKGROUND: url(../images/pay_btn_show.gif) no-repeat center 50%; COLOR: #fff; PADDING-TOP: 10px; HEIGHT: 25px; TEXT-ALIGN: center'><a href=?falg=send&orderid=" + orderid + ">卖家发货</a></div></td></tr>";
                    }
                    else if (start == 3)
                    {
                        zxzf += "<tr><td bgcolor=#FFFFFF><div class='font14 b' style='BACKGROUND: url(../images/pay_btn_show.gif) no-repeat center 50%; COLOR: #fff; PADDING-TOP: 10px; HEIGHT: 25px; TEXT-ALIGN: center'><a href=?falg=rel&orderid=" + orderid + ">确认收货</a></div></td></tr>";
                    }
                    else if (start == 4)
                    {
                        zxzf += "<tr><td bgcolor=#FFFFFF><div class='font14 b' style='BACKGROUND: url(../images/pay_btn_show.gif) no-repeat center 50%; COLOR: #fff; PADDING-TOP: 10px; HEIGHT: 25px; TEXT-ALIGN: center'>交易完成</div></td></tr>";
                    }
                }
                else
                {
                    // Any other code under gua 2 gets only a risk reminder and no payment buttons.
                    zxzf += "<tr><td bgcolor=#FFFFFF><img src=../images/warning_mini.jpg>提醒：网络交易有风险，请您注意交易安全！</td></tr>";
                }
            }
        }
        // A gua value other than 0, 1 or 2 returns an empty string, so no payment row is shown.
        return zxzf;
    }


    #endregion

    #region 计算在线交易二(在VIP用户中计算在线交易)
    /// <summary>
    /// 计算在线交易二(在VIP用户中计算在线交易)
    /// </summary>
    public string zxzf2(int proid, int start, string zfborderid, int zftype)
    {
        // This is the seller-side counterpart of zxzf and uses the same gua, cod, start and zftype
        // cases. The state 1 code 4 button reads as waiting for the buyer's payment.
        string sql = "select yx_jyfs from yx_product where yx_id=" + proid + "";
        int gua = Exsql.YX_Execint("select yx_guaopen from YX_WebInfo");
        int cod = 0;
        SqlDataReader dr = Exsql.Re_dr(sql);
        if (dr.Read())
        {
            cod = Convert.ToInt32(dr[0]);
        }
        dr.Close();
        string zxzf = "";
        string guarzf = "";
        if (gua == 0)
        {
            // When gua is 0 the seller also sees only the guarantee link.
            zxzf = "<tr><td bgcolor=#FFFFFF><div class='font14 b' style='BACKGROUND: url(../images/pay_btn_show.gif) no-repeat center 50%; COLOR: #fff; PADDING-TOP: 10px; HEIGHT: 25px; TEXT-ALIGN: center'><a href=?falg=update&orderid=" + orderid + ">官方担保</a></div></td></tr>";
        }
        else
        {
            if (gua == 1)
            {
                guarzf = "<div class='font14 b' style='BACKGROUND: url(../images/pay_btn_show.gif) no-repeat center 50%; COLOR: #fff; PADDING-TOP: 10px; HEIGHT: 25px; TEXT-ALIGN: center'><a href=?falg=update&orderid=" + orderid + ">官方担保</a></div>";
                if (cod == 4)
                {
                    if (start == 1)
                    {
                        zxzf += "<tr><td bgcolor=#FFFFFF><div class='font14 b' style='BACKGROUND: url(../images/pay_btn_show.gif) no-repeat center 50%; COLOR: #fff; PADDING-TOP: 20px; HEIGHT: 25px; TEXT-ALIGN: center'><a href=../payonline/Alipay/StandardPay.aspx?yx_id=" + orderid + "&YX_proID=" + pro_id + " target=_blank  target=_blank>等待买家付款</a></div>" + guarzf + "</td></tr>";
                    }
                    else if (start == 2 && zftype == 0)
                    {
                        // For code 4 with zftype 0, the seller's state 2 button opens the external
                        // ship page for zfborderid.
                        zxzf += "<tr><td bgcolor=#FFFFFF><div class='font14 b' style='BACKGROUND: url(../images/pay_btn_show.gif) no-repeat center 50%; COLOR: #fff; PADDING-TOP: 20px; HEIGHT: 25px; TEXT-ALIGN: center'><a href=https://www.alipay.com/trade/seller_send_goods.htm?trade_no=" + zfborderid + " target=_blank>点击发货</a></div></td></tr>";
                    }
                    else if (start == 3 && zftype == 0)
                    {
                        zxzf += "<tr><td bgcolor=#FFFFFF><div class='font14 b' style='BACKGROUND: url(../images/pay_btn_show.gif) no-repeat center 50%; COLOR: #fff; PADDING-TOP: 20px; HEIGHT: 25px; TEXT-ALIGN: center'><a href=https://www.alipay.com/trade/query_trade_detail.htm?trade_no=" + zfborderid + " target=_blank>查看</a></div></td></tr>";
                    }
                    else if (start == 2 && zftype == 1)
                    {
                        zxzf += "<tr><td bgcolor=#FFFFFF><div class='font14 b' style='BACKGROUND: url(../images/pay_btn_show.gif) no-repeat center 50%; COLOR: #fff; PADDING-TOP: 10px; HEIGHT: 25px; TEXT-ALIGN: center'><a href=?falg=send&orderid=" + orderid + ">卖家发货</a></div></td></tr>";
                    }
                    else if (start == 3 && zftype == 1)
                    {
                        zxzf += "<tr><td bgcolor=#FFFFFF><div class='font14 b' style='BACKGROUND: url(../images/pay_btn_show.gif) no-repeat center 50%; COLOR: #fff; PADDING-TOP: 10px; HEIGHT: 25px; TEXT-ALIGN: center'><a href=?falg=rel&orderid=" + orderid + ">确认收货</a></div></td></tr>";
                    }
                    else if (start == 4 && zftype == 0)
                    {
                        zxzf += "<tr><td bgcolor=#FFFFFF><div class='font14 b' style='BACKGROUND: url(../images/pay_btn_show.gif) no-repeat center 50%; COLOR: #fff; PADDING-TOP: 20px; HEIGHT: 25px; TEXT-ALIGN: center'><a href=https://www.alipay.com/trade/query_trade_detail.htm?trade_no=" + zfborderid + " target=_blank>交易完成</a></div></td></tr>";
                    }
                    else if (start == 4 && zftype == 1)
                    {
                        zxzf += "<tr><td bgcolor=#FFFFFF><div class='font14 b' style='BACKGROUND: url(../images/pay_btn_show.gif) no-repeat center 50%; COLOR: #fff; PADDING-TOP: 10px; HEIGHT: 25px; TEXT-ALIGN: center'>交易完成</div></td></tr>";
                    }
                }
                else if (cod == 5)
                {
                    if (start == 1)
                    {
                        zxzf += "<tr><td bgcolor=#FFFFFF><div class='font14 b' style='BACKGROUND: url(../images/pay_btn_show.gif) no-repeat center 50%; COLOR: #fff; PADDING-TOP: 20px; HEIGHT: 25px; TEXT-ALIGN: center'><a href=../payonline/chinabank/Send.aspx?falg=user&v_oid=" + orderid + " target=_blank  target=_blank>网银在线</a></div>" + guarzf + "</td></tr>";
                    }
                    else if (start == 2)
                    {
                        // Unlike zxzf, code 5 here shows the ship and confirm links whatever the
                        // zftype.
                        zxzf += "<tr><td bgcolor=#FFFFFF><div class='font14 b' style='BACKGROUND: url(../images/pay_btn_show.gif) no-repeat center 50%; COLOR: #fff; PADDING-TOP: 10px; HEIGHT: 25px; TEXT-ALIGN: center'><a href=?falg=send&orderid=" + orderid + ">卖家发货</a></div></td></tr>";
                    }
                    else if (start == 3)
                    {
                        zxzf += "<tr><td bgcolor=#FFFFFF><div class='font14 b' style='BACKGROUND: url(../images/pay_btn_show.gif) no-repeat center 50%; COLOR: #fff; PADDING-TOP: 10px; HEIGHT: 25px; TEXT-ALIGN: center'><a href=?falg=rel&orderid=" + orderid + ">确认收货</a></div></td></tr>";
                    }
                    else if (start == 4)
                    {
                        zxzf += "<tr><td bgcolor=#FFFFFF><div class='font14 b' style='BACKGROUND: url(../images/pay_btn_show.gif) no-repeat center 50%; COLOR: #fff; PADDING-TOP: 10px; HEIGHT: 25px; TEXT-ALIGN: center'>交易完成</div></td></tr>";
                    }
                }
                else if (cod == 6)
                {
                    if (start == 1)
                    {
                        cfttype cfType = PayType();
                        if (cfType == cfttype.Shop)
                            zxzf += "<tr><td bgcolor=#FFFFFF><div class='font14 b' style='BACKGROUND: url(../images/pay_btn_show.gif) no-repeat center 50%; COLOR: #fff; PADDING-TOP: 20px; HEIGHT: 25px; TEXT-ALIGN: center'><a href=../payonline/tenpay_md5/md5_pay.aspx?type=1&id=" + orderid + " target=_blank title=\"(即时到账)\">财付通</a></div>" + guarzf + "</td></tr>";
                        else if (cfType == cfttype.Qq)
                            zxzf += "<tr><td bgcolor=#FFFFFF><div class='font14 b' style='BACKGROUND: url(../images/pay_btn_show.gif) no-repeat center 50%; COLOR: #fff; PADDING-TOP: 20px; HEIGHT: 25px; TEXT-ALIGN: center'><a href=../payonline/tenpay_med/md5_pay.aspx?type=1&id=" + orderid + " target=_blank title=\"(中介担保)\">财付通</a></div>" + guarzf + "</td></tr>";
                        else if (cfType == cfttype.True)
                        {
                            zxzf += "<tr><td bgcolor=#FFFFFF><div class='font14 b' style='BACKGROUND: url(../images/pay_btn_show.gif) no-repeat center 50%; COLOR: #fff; PADDING-TOP: 20px; HEIGHT: 25px; TEXT-ALIGN: center'><a href=../payonline/tenpay_md5/md5_pay.aspx?type=1&id=" + orderid + " target=_blank  title=\"(即时到账)\">财付通</a></div>" + guarzf + "</td></tr>";
                            zxzf += "<tr><td bgcolor=#FFFFFF><div class='font14 b' style='BACKGROUND: url(../images/pay_btn_show.gif) no-repeat center 50%; COLOR: #fff; PADDING-TOP: 20px; HEIGHT: 25px; TEXT-ALIGN: center'><a href=../payonline/tenpay_med/md5_pay.aspx?type=1&id=" + orderid + " target=_blank  title=\"(中介担保)\">财付通</a></div>" + guarzf + "</td></tr>";
                        }
                    }
                    else if (start == 2)
                    {
                        zxzf += "<tr><td bgcolor=#FFFFFF><div class='font14 b' style='BACKGROUND: url(../images/pay_btn_show.gif) no-repeat center 50%; COLOR: #fff; PADDING-TOP: 10px; HEIGHT: 25px; TEXT-ALIGN: center'><a href=?falg=send&orderid=" + orderid + ">卖家发货</a></div></td></tr>";
                    }
                    else if (start == 3)
                    {
                        zxzf += "<tr><td bgcolor=#FFFFFF><div class='font14 b' style='BACKGROUND: url(../images/pay_btn_show.gif) no-repeat center 50%; COLOR: #fff; PADDING-TOP: 10px; HEIGHT: 25px; TEXT-ALIGN: center'><a href=?falg=rel&orderid=" + orderid + ">确认收货</a></div></td></tr>";
                    }
                    else if (start == 4)
                    {
                        zxzf += "<tr><td bgcolor=#FFFFFF><div class='font14 b' style='BACKGROUND: url(../images/pay_btn_show.gif) no-repeat center 50%; COLOR: #fff; PADDING-TOP: 10px; HEIGHT: 25px; TEXT-ALIGN: center'>交易完成</div></td></tr>";
                    }
                }
                else
                {
                    // Any other code under gua 1 shows the guarantee link and the reminder that
                    // recommends the guarantee.
                    zxzf = "<tr><td bgcolor=#FFFFFF><div class='font14 b' style='BACKGROUND: url(../images/pay_btn_show.gif) no-repeat center 50%; COLOR: #fff; PADDING-TOP: 10px; HEIGHT: 25px; TEXT-ALIGN: center'><a href=?falg=update&orderid=" + orderid + ">官方担保</a></div></td></tr>";
                    zxzf += "<tr><td bgcolor=#FFFFFF><img src=../images/warning_mini.jpg>提醒：网络交易有风险，推荐您使用官方担保进行交易！</td></tr>";
                }
            }
            else if (gua == 2)
            {
                if (cod == 4)
                {
                    if (start == 1)
                    {
                        zxzf += "<tr><td bgcolor=#FFFFFF><div class='font14 b' style='BACKGROUND: url(../images/pay_btn_show.gif) no-repeat center 50%; COLOR: #fff; PADDING-TOP: 20px; HEIGHT: 25px; TEXT-ALIGN: center'><a href=../payonline/Alipay/StandardPay.aspx?yx_id=" + orderid + "&YX_proID=" + pro_id + " target=_blank  target=_blank>等待买家付款</a></div>" + guarzf + "</td></tr>";
                    }
                    else if (start == 2 && zftype == 0)
                    {
                        zxzf += "<tr><td bgcolor=#FFFFFF><div class='font14 b' style='BACKGROUND: url(../images/pay_btn_show.gif) no-repeat center 50%; COLOR: #fff; PADDING-TOP: 20px; HEIGHT: 25px; TEXT-ALIGN: center'><a href=https://www.alipay.com/trade/seller_send_goods.htm?trade_no=" + zfborderid + " target=_blank>点击发货</a></div></td></tr>";
                    }
                    else if (start == 3 && zftype == 0)
                    {
                        zxzf += "<tr><td bgcolor=#FFFFFF><div class='font14 b' style='BACKGROUND: url(../images/pay_btn_show.gif) no-repeat center 50%; COLOR: #fff; PADDING-TOP: 20px; HEIGHT: 25px; TEXT-ALIGN: center'><a href=https://www.alipay.com/trade/query_trade_detail.htm?trade_no=" + zfborderid + " target=_blank>查看</a></div></td></tr>";
                    }
                    else if (start == 2 && zftype == 1)
                    {
                        zxzf += "<tr><td bgcolor=#FFFFFF><div class='font14 b' style='BACKGROUND: url(../images/pay_btn_show.gif) no-repeat center 50%; COLOR: #fff; PADDING-TOP: 10px; HEIGHT: 25px; TEXT-ALIGN: center'><a href=?falg=send&orderid=" + orderid + ">卖家发货</a></div></td></tr>";
                    }
                    else if (start == 3 && zftype == 1)
                    {
                        zxzf += "<tr><td bgcolor=#FFFFFF><div class='font14 b' style='BACKGROUND: url(../images/pay_btn_show.gif) no-repeat center 50%; COLOR: #fff; PADDING-TOP: 10px; HEIGHT: 25px; TEXT-ALIGN: center'><a href=?falg=rel&orderid=" + orderid + ">确认收货</a></div></td></tr>";
                    }
                    else if (start == 4 && zftype == 0)
                    {
                        // Only here, in the seller's gua 2 view, is state 4 with zftype 0 linked
                        // to this page's falg=end, which opens in a new window.
                        zxzf += "<tr><td bgcolor=#FFFFFF><div class='font14 b' style='BACKGROUND: url(../images/pay_btn_show.gif) no-repeat center 50%; COLOR: #fff; PADDING-TOP: 20px; HEIGHT: 25px; TEXT-ALIGN: center'><a href=Pay_state_info.aspx?orderid=" + orderid + "&falg=end target=_blank>交易完成</a></div></td></tr>";
                    }
                    else if (start == 4 && zftype == 1)
                    {
                        zxzf += "<tr><td bgcolor=#FFFFFF><div class='font14 b' style='BACKGROUND: url(../images/pay_btn_show.gif) no-repeat center 50%; COLOR: #fff; PADDING-TOP: 10px; HEIGHT: 25px; TEXT-ALIGN: center'>交易完成</div></td></tr>";
                    }
                }
                // The code tests in this gua 2 block are separate if statements, and the final
                // else pairs only with cod == 6. So codes 4 and 5 get the risk reminder row after
                // their own buttons.
                if (cod == 5)
                {
                    if (start == 1)
                    {
                        zxzf += "<tr><td bgcolor=#FFFFFF><div class='font14 b' style='BACKGROUND: url(../images/pay_btn_show.gif) no-repeat center 50%; COLOR: #fff; PADDING-TOP: 20px; HEIGHT: 25px; TEXT-ALIGN: center'><a href=../payonline/chinabank/Send.aspx?falg=user&v_oid=" + orderid + " target=_blank  target=_blank>网银在线</a></div>" + guarzf + "</td></tr>";
                    }
                    else if (start == 2)
                    {
                        zxzf += "<tr><td bgcolor=#FFFFFF><div class='font14 b' style='BACKGROUND: url(../images/pay_btn_show.gif) no-repeat center 50%; COLOR: #fff; PADDING-TOP: 10px; HEIGHT: 25px; TEXT-ALIGN: center'><a href=?falg=send&orderid=" + orderid + ">卖家发货</a></div></td></tr>";
                    }
                    else if (start == 3)
                    {
                        zxzf += "<tr><td bgcolor=#FFFFFF><div class='font14 b' style='BACKGROUND: url(../images/pay_btn_show.gif) no-repeat center 50%; COLOR: #fff; PADDING-TOP: 10px; HEIGHT: 25px; TEXT-ALIGN: center'><a href=?falg=rel&orderid=" + orderid + ">确认收货</a></div></td></tr>";
                    }
                    else if (start == 4)
                    {
                        zxzf += "<tr><td bgcolor=#FFFFFF><div class='font14 b' style='BACKGROUND: url(../images/pay_btn_show.gif) no-repeat center 50%; COLOR: #fff; PADDING-TOP: 10px; HEIGHT: 25px; TEXT-ALIGN: center'>交易完成</div></td></tr>";
                    }
                }
                // Code 6 here depends on PayType only in state 1, as in zxzf.
                if (cod == 6)
                {
                    if (start == 1)
                    {
                        cfttype cfType = PayType();
                        if (cfType == cfttype.Shop)
                            zxzf += "<tr><td bgcolor=#FFFFFF><div class='font14 b' style='BACKGROUND: url(../images/pay_btn_show.gif) no-repeat center 50%; COLOR: #fff; PADDING-TOP: 20px; HEIGHT: 25px; TEXT-ALIGN: center'><a href=../payonline/tenpay_md5/md5_pay.aspx?type=1&id=" + orderid + " target=_blank title=\"(即时到账)\">财付通</a></div>" + guarzf + "</td></tr>";
                        else if (cfType == cfttype.Qq)
                            zxzf += "<tr><td bgcolor=#FFFFFF><div class='font14 b' style='BACKGROUND: url(../images/pay_btn_show.gif) no-repeat center 50%; COLOR: #fff; PADDING-TOP: 20px; HEIGHT: 25px; TEXT-ALIGN: center'><a href=../payonline/tenpay_med/md5_pay.aspx?type=1&id=" + orderid + " target=_blank title=\"(中介担保)\">财付通</a></div>" + guarzf + "</td></tr>";
                        else if (cfType == cfttype.True)
                        {
                            zxzf += "<tr><td bgcolor=#FFFFFF><div class='font14 b' style='BACKGROUND: url(../images/pay_btn_show.gif) no-repeat center 50%; COLOR: #fff; PADDING-TOP: 20px; HEIGHT: 25px; TEXT-ALIGN: center'><a href=../payonline/tenpay_md5/md5_pay.aspx?type=1&id=" + orderid + " target=_blank title=\"(即时到账)\">财付通</a></div>" + guarzf + "</td></tr>";
                            zxzf += "<tr><td bgcolor=#FFFFFF><div class='font14 b' style='BACKGROUND: url(../images/pay_btn_show.gif) no-repeat center 50%; COLOR: #fff; PADDING-TOP: 20px; HEIGHT: 25px; TEXT-ALIGN: center'><a href=../payonline/tenpay_med/md5_pay.aspx?type=1&id=" + orderid + " target=_blank title=\"(中介担保)\">财付通</a></div>" + guarzf + "</td></tr>";
                        }
                    }
                    else if (start == 2)
                    {
                        zxzf += "<tr><td bgcolor=#FFFFFF><div class='font14 b' style='BACKGROUND: url(../images/pay_btn_show.gif) no-repeat center 50%; COLOR: #fff; PADDING-TOP: 10px; HEIGHT: 25px; TEXT-ALIGN: center'><a href=?falg=send&orderid=" + orderid + ">卖家发货</a></div></td></tr>";
                    }
                    else if (start == 3)
                    {
                        zxzf += "<tr><td bgcolor=#FFFFFF><div class='font14 b' style='BACKGROUND: url(../images/pay_btn_show.gif) no-repeat center 50%; COLOR: #fff; PADDING-TOP: 10px; HEIGHT: 25px; TEXT-ALIGN: center'><a href=?falg=rel&orderid=" + orderid + ">确认收货</a></div></td></tr>";
                    }
                    else if (start == 4)
                    {
                        zxzf += "<tr><td bgcolor=#FFFFFF><div class='font14 b' style='BACKGROUND: url(../images/pay_btn_show.gif) no-repeat center 50%; COLOR: #fff; PADDING-TOP: 10px; HEIGHT: 25px; TEXT-ALIGN: center'>交易完成</div></td></tr>";
                    }
                }
                else
                {
                    zxzf += "<tr><td bgcolor=#FFFFFF><img src=../images/warning_mini.jpg>提醒：网络交易有风险，请您注意交易安全！</td></tr>";
                }
            }
        }
        // As in zxzf, a gua value outside 0 to 2 returns an empty string.
        return zxzf;
    }


    #endregion

    #region 取得卖家银行账号
    /// <summary>
    /// Lists every bank card of the product's seller, who is found through yx_product by pro_id. A
    /// seller with no cards gives an empty bordered table.
    /// </summary>
    public string BankList()
    {
        Exsql.Open();
        string BankList = "";
        // The inner YX_Execint supplies the seller id as an integer, which is placed into the
        // outer query on yx_bankcard.
        string sql = "select * from yx_bankcard where yx_userid=" + Exsql.YX_Execint("select yx_userid from yx_product where yx_id=" + pro_id + "") + "";
        SqlDataReader dr = Exsql.Re_dr(sql);
        BankList += "<table width=100% border=0 cellpadding=0 cellspacing=0 style=\"BORDER-RIGHT: #666666 1px dashed; BORDER-TOP: #666666 1px; FONT-SIZE: 12px; FILTER: alpha(opacity=90); BORDER-LEFT: #666666 1px dashed; BORDER-BOTTOM: #666666 1px dashed; FONT-FAMILY: Verdana, \"宋体\", \"黑体\", \"楷体_GB2312\",; BACKGROUND-COLOR: #ffffff\">";
        while (dr.Read())
        {
            // Each card shows bank name, card number and holder as stored.
            BankList += "<tr><td width=\"100%\" valign=\"middle\" style=\"BORDER-BOTTOM: #000000 1px dashed\"><table><tr><td align=right>开户银行：</td><td>" + dr["yx_bankname"].ToString() + "</td></tr><tr><td align=right>账 &nbsp;&nbsp;&nbsp;&nbsp;号：</td><td>" + dr["yx_cardno"].ToString() + "</td></tr><tr><td align=right>开 户 人：</td><td>" + dr["yx_name"].ToString() + "</td></tr></table></td></tr>";
        }
        BankList += "</table>";
        dr.Close();
        // Closing here leaves Exsql closed for whatever runs next in Page_Load.
        Exsql.Close();
        return BankList;
    }
    #endregion

    #region 卖家信息
    /// <summary>
    /// Returns the user name followed by the yx_userqq value in brackets, plus the markup from
    /// dis_userQQ when that value is not empty. A missing user gives an empty string.
    /// </summary>
    public string userinfo(int yx_userid)
    {
        ChangeHope_CMS cms = new ChangeHope_CMS();
        string sql = "select yx_user,yx_userqq from yx_userinfo where yx_userid=" + yx_userid + "";
        SqlDataReader dr = Exsql.Re_dr(sql);
        string str = "";
        if (dr.Read())
        {
            str += dr["yx_user"].ToString();
            str += "(" + dr["yx_userqq"].ToString() + ")";
            if (dr["yx_userqq"].ToString() != "")
            {
                // Convert.ToInt64 throws if yx_userqq holds non-numeric text.
                str += cms.dis_userQQ(Convert.ToInt64(dr["yx_userqq"]));
            }
        }
        return str;
    }
    #endregion

    /// <summary>
    /// This is the result of PayType. False means nothing usable is configured, Shop means user and
    /// key only, Qq means the ZH account only, and True means all three.
    /// </summary>
    public enum cfttype
    {
        False=0,
        Shop = 1,
        Qq = 2,
        True = 3
    }
    /// <summary>
    /// Looks up the order's seller in YX_Onlinepayment, keeping only rows with YX_HankOk = 1. No
    /// such row gives False.
    /// </summary>
    private cfttype PayType()
    {
        // The seller is found by a subquery on orderid, not through the product.
        string selectpay = "Select * from YX_Onlinepayment where YX_HankOk=1 and YX_userid=(select YX_userid from YX_OrderForm where YX_ID=" + orderid + ")";
        SqlDataReader dr = Exsql.Re_dr(selectpay);
        string cftuser = "";
        string cftkey = "";
        string cftzh = "";
        if (dr.Read())
        {
            cftuser = dr["YX_CaiFuTongUser"].ToString();
            cftkey = dr["YX_CaiFuTongKey"].ToString();
            cftzh = dr["YX_CaiFuTongZH"].ToString();
        }
        else
        {
            dr.Close();
            return cfttype.False;
        }

        dr.Close();
        // Worked cases: ZH, user and key all set gives True; only ZH set gives Qq; user and key
        // without ZH give Shop; a user without a key gives False.
        if (cftzh != "" && cftuser != "" && cftkey != "")
        {
            return cfttype.True;
        }
        else if (cftzh != "")
        {
            return cfttype.Qq;
        }
        else if (cftuser != "" && cftkey != "")
        {
            return cfttype.Shop;
        }
        return cfttype.False;
    }
}
