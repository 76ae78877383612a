/*
 * Lets a logged-in seller edit one of their own products. On a first load with no action
 * parameter, bind reads the product row for the current user, fills the form, maps stored codes to
 * dropdown indexes through the small helpers, picks the category into moreclassid and decides
 * whether the brand and attribute panels show. The public HTML-building methods (display_class,
 * product_sx, product_pp, area, yh) read the fields that bind sets, so bind has to run before they
 * are rendered. A request with an action shows the type-selection panel instead, and nextID_Click
 * returns to bind. Button1_Click checks the posted form, may replace the picture, and writes the
 * row through ChangHope_Product.Edit_Pro.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using ChangeHope;

public partial class VipUser_YX_editsell_type : System.Web.UI.Page
{
    /// <summary>
    /// One YX_sql instance serves every query on the page, and each reader taken from it is closed
    /// before the next reader is opened.
    /// </summary>
    YX_sql Exc_sql = new YX_sql();

    /// <summary>
    /// Category used for breadcrumbs, brands and attributes, set in bind. It stays 0 when no
    /// product row is found and no category value was posted.
    /// </summary>
    public int moreclassid;
    /// <summary>
    /// Comma-separated attribute ids stored on the product; product_sx splits this to preselect
    /// options.
    /// </summary>
    public string YXProsxid = "";
    /// <summary>
    /// Stored brand id, compared against each brand row in product_pp to mark it selected.
    /// </summary>
    public int pinpai;
    /// <summary>
    /// Province id passed into the script written by area(); stays 0 when the column is empty.
    /// </summary>
    public int sf;
    /// <summary>
    /// City id passed into the script written by area(); stays 0 when the column is empty.
    /// </summary>
    public int city;
    /// <summary>
    /// Copied from the product in bind; yh() hides the cdcf element only when this is 1.
    /// </summary>
    public int yhdyf;
    protected void Page_Load(object sender, EventArgs e)
    {
        // The Request indexer searches query string, form, cookies and server variables, so the
        // value may come from any of them.
        string action = Request["action"];
        if (!IsPostBack)
        {
            // An absent or empty action is the normal edit view; any other value shows the
            // type-selection panel and leaves the form unbound.
            if (action == null || action == "")
            {
                bind();
            }
            else
            {
                string cSellType = "";
                if (Request.QueryString["cSellType"] != null)
                {
                    cSellType = Request.QueryString["cSellType"];
                }
                // This branch reads the product id from the yx_proid key, whereas bind reads it
                // from yx_id.
                yx_id.Value = Request.QueryString["yx_proid"];
                HiddenField1.Value = cSellType;
                selectype.Visible = true;
                YX_Save.External_submitted(Request.ServerVariables["http_referer"]);
            }
        }
    }

    //显示分类
    public string display_class()
    {
        Exc_sql.Open();
        string sql = "select * from YX_productClass where yx_parentid=0 order by YX_RootID,YX_OrderID ";
        System.Data.SqlClient.SqlDataAdapter Da = new System.Data.SqlClient.SqlDataAdapter(sql, Exc_sql.con);
        DataSet newDs = new DataSet();
        Da.Fill(newDs, "Html");
        DataTable dt;
        dt = newDs.Tables["Html"];
        //开始循环
        string fstr = "";
        // Emits a 14-row list box whose change event calls a client function load with the chosen
        // id and DropDownList2. Only root categories are queried, so every option takes the first
        // branch below.
        fstr = "<select style='width:180px;' size=14 id=classroot name=classroot onchange=load(this.options[this.selectedIndex].value,'DropDownList2',1)>";
        for (int i = 0; i < dt.Rows.Count; i++)
        {
            DataRow dr = dt.Rows[i];
            string indent = null;
            fstr += "<option value=" + dr["YX_ID"] + ">";
            if (Convert.ToInt16(dr["YX_ParentID"]) == 0)
            {
                fstr += "&nbsp;" + dr["YX_ClassName"].ToString();
            }
            else
            {
                for (int depth = Convert.ToInt16(dr["YX_DePath"]), k = 0; k < depth; k++)
                {
                    indent += "&nbsp;&nbsp;";
                }
                fstr += indent + "├" + dr["YX_ClassName"].ToString();
            }
            fstr += "</option>";
        }
        Exc_sql.Close();
        fstr += "</select>";
        return fstr;
    }

    //用get获取classid的值
    public int showid()
    {
        // Returns 0 when YX_classid is absent. Convert.ToInt16 throws on non-numeric text or
        // values outside the Int16 range, for example 40000.
        int classid;
        if (Request["YX_classid"] == null)
        {
           classid = 0;
        }
        else
        {
            classid = Convert.ToInt16(Request["YX_classid"]);
        }
        return classid;
    }

    protected void bind()
    {
        // A missing id only sets the error text and the method carries on. yx_id then keeps
        // whatever it already held, and TryParse turns empty text into 0, so the query finds no
        // row.
        if (Request["yx_id"] == null || Request["yx_id"] == "")
        {
            Error.Text = "没有此商品ＩＤ";
        }
        else
        {
            yx_id.Value = Request["yx_id"];
        }
        insertpro.Visible = true;
        // Runs before cty below, so any payment option it appends is already in cSendType when cty
        // sets SelectedIndex from the stored mode.
        Transactions();
        int proid;
        int.TryParse(yx_id.Value, out proid);
        // Filtering on yx_userid means a product owned by another user returns no row and the form
        // stays empty.
        string sql = "select * from yx_product where yx_id=" + proid + " and yx_userid=" + top_vip1.user_id + "";
        SqlDataReader dr = Exc_sql.Re_dr(sql);
        if (dr.Read())
        {           
            //填充基本物品信息
            dwEMSMailPrice.Text = dr["yx_EMS"].ToString();   
            sTitle.Text = dr["yx_productname"].ToString();
           
            content.Text = Server.HtmlDecode(dr["YX_proCon"].ToString());
            dwNum.Text = dr["YX_YnNum"].ToString();          
            dwNormalMailPrice.Text = dr["YX_py"].ToString();
            dwExpressMailPrice.Text = dr["YX_kd"].ToString();
            dwEMSMailPrice.Text = Convert.ToString(dr["yx_EMS"]);
            // Each helper turns a stored code into a dropdown index; for example, YX_yb = 2
            // selects index 1 of cNewType.
            xinjiu(Convert.ToInt32(dr["YX_yb"]));
            yxq(Convert.ToInt32(dr["YX_proyxq"]));
            fp(Convert.ToInt32(dr["YX_hp"]));
            bx(Convert.ToInt32(dr["YX_bx"]));
            cty(Convert.ToInt32(dr["YX_jyfs"]));
            ctt(Convert.ToInt32(dr["YX_yhdyf"]));
            dwOpNum.Text = dr["YX_gmcount"].ToString();
            dwPrice_bin.Text = dr["YX_ProPrice"].ToString();
            dwPrice_auc.Text = dr["YX_ProPrice"].ToString();
            dwPriceToAdd.Text = dr["YX_projjfd"].ToString();
            if (dr["yx_shopclassid"] != null || dr["yx_shopclassid"] != "")
            {
                // A database null shop class becomes 0 rather than failing in Convert.ToInt32.
                Shopclass1.checkid = dr["yx_shopclassid"] == DBNull.Value ? 0 : Convert.ToInt32(dr["yx_shopclassid"]);
                hidpic.Value = dr["yx_spic"].ToString();
                // Button1_Click later rejects any new quantity below this number, for example 3
                // when this label shows 5.
                Label1.Text = dr["yx_num"].ToString();              
            }

            yhdyf = Convert.ToInt32(dr["yx_yhdyf"]);          
            Shopclass1.userid = top_vip1.user_id;

            if (dr["yx_sf"] != null && dr["yx_sf"].ToString() != "")
            {
                sf = Convert.ToInt32(dr["yx_sf"]);
            }
            if (dr["yx_cs"] != null && dr["yx_cs"].ToString() != "")
            {
                city = Convert.ToInt32(dr["yx_cs"]);
            }
            //判断拍卖方式
            if (Convert.ToInt32(dr["YX_progmfs"]) == 0)
            {
                Image1.ImageUrl = "~/images/upload_btn_fixup.gif";               
                aprice.Visible = true;
                yx_gmfs.Value = "1";
                gmadmin.Visible = true;
            }
            else
            {
                Image1.ImageUrl = "~/images/upload_btn_drift.gif";
                dwNum.ReadOnly = true;  //如果是拍卖，不能修改数量
                
                Auction.Visible = true;
                yx_gmfs.Value = "2";
            } 
            if (dr["yx_spic"] != "")
            {
                Image2.ImageUrl = "~/"+dr["yx_spic"].ToString();
            }

            //二级分类
            int ppid = Convert.ToInt32(dr["yx_class"]);
            // Posted category choices override the stored yx_class in the order select2, select1,
            // DropDownList2. For example, select1 = 12 with no select2 gives moreclassid 12.
            if (Request["select2"] != "" && Request["select2"] != null)
            {
                moreclassid = Convert.ToInt32(Request["select2"]);
            }
            else if (Request["select1"] != "" && Request["select1"] != null)
            {
                moreclassid = Convert.ToInt32(Request["select1"]);
            }
            else if (Request["DropDownList2"] != "" && Request["DropDownList2"] != null)
            {
                moreclassid = Convert.ToInt32(Request["DropDownList2"]);
            }
            else
            {
                moreclassid = ppid;
            }
            YXProsxid = dr["YX_Prosxid"].ToString();
            if (dr["yX_pinpai"] != null && dr["yX_pinpai"].ToString() != "")
            {
                pinpai = Convert.ToInt32(dr["yX_pinpai"]);
            }
            // Links back to this page in type mode, carrying the product id, the current category
            // and the stored sale mode.
            HyperLink1.NavigateUrl = "YX_editsell_type.aspx?action=type&yx_id=" + dr["yx_id"] + "&YX_classID=" + moreclassid + "&cSellType=" + dr["YX_progmfs"] + "";
            
        }
        dr.Close();
        //初始化分类
        if (product_ppdis(moreclassid))
        {
            pp.Visible = true;
        }
        if (product_sxdis(moreclassid))
        {
            sx.Visible = true;
        }
        // The breadcrumb text and the hidden yx_classid value both come from the category chosen
        // above, so a later save uses the category the seller sees.
        classroot.Text = display_root(moreclassid);
        yx_classid.Value = Convert.ToString(moreclassid);
    }

    //继续修改
    protected void nextID_Click(object sender, EventArgs e)
    {
        // Hides the selection panel and binds again; any select1 or select2 values posted from
        // that panel now win in bind's category choice.
        selectype.Visible = false;
        bind();
    }

    //定制分类显示
    private string display_root(int classid)
    {
        // Looks up the class, then, when depth is above 0, queries each id in its comma-separated
        // parent path and prefixes its name followed by ">>". For a path "1,5" with names A and B
        // and class C, the result is "A>>B>>C". An unknown id returns "".
        string sql = "select YX_ID,YX_classname,YX_parentpath,YX_depath from YX_productclass where YX_id=" + (classid) + "";
        SqlDataReader dr = Exc_sql.Re_dr(sql);
        String str = "";
        String p = "";
        String path_id = "";
        int depath = 0;
        if (dr.Read())
        {
            path_id = dr[2].ToString();
            str += dr[1].ToString();
            depath = Convert.ToInt32(dr[3]);
        }
        dr.Close();
        if (depath > 0)
        {
            // The path is split on commas and each piece is put straight into the query, so every
            // piece has to be a numeric id.
            string[] strp = path_id.Split(',');
            for (int i = 0; i < strp.Length; i++)
            {
                Exc_sql.Open();
                sql = "select yx_id,yx_classname from YX_productclass where yx_id=" + strp[i] + "";
                dr = Exc_sql.Re_dr(sql);
                if (dr.Read())
                {
                    p = p + dr[1].ToString() + ">>";
                }
                dr.Close();
            }
        }
        str = p + str;
        return str;
    }
    //显示属性
    public string product_sx()
    {
        int classid = moreclassid;
        string sql = "";
        string paientcsid = "";
        //判断有没有继承属性
        Exc_sql.Open();
        // A non-empty yx_paientcsid makes the class borrow the attribute set of that other class
        // instead of its own.
        sql = "select yx_paientcsid from YX_ProductClass where yx_id=" + classid + "";
        SqlDataReader dr = Exc_sql.Re_dr(sql);
        if (dr.Read())
        {
            paientcsid = dr[0].ToString();
        }
        dr.Close();
        //没有继承则显示当前级属性
        if (paientcsid == null || paientcsid == "")
        {
            // The innermost query finds the top-level attributes (parent 0) of the class. The
            // middle one keeps the parents of their children, and the outer one returns those
            // parents. In effect, these are the top-level attributes that have at least one child
            // value.
            sql = "select * from yx_prosx where yx_id in (select distinct(yx_parentid) from yx_prosx where yx_parentid in (select yx_id from yx_prosx where yx_classid=" + classid + " and yx_parentid=0 ))";
        }
        //有继承则显示继承级属性
        else
        {
            sql = "select * from yx_prosx where yx_id in (select distinct(yx_parentid) from yx_prosx where yx_parentid in (select yx_id from yx_prosx where yx_classid=" + paientcsid + " and yx_parentid=0 ))";
        }
        //执行
        System.Data.SqlClient.SqlDataAdapter Da = new System.Data.SqlClient.SqlDataAdapter(sql, Exc_sql.con);
        DataSet ds = new DataSet();
        Da.Fill(ds, "yx_prosx");
        DataTable dt = ds.Tables[0];
        //开始
        String str = "";
        String[] str1 = null;
        if (YXProsxid != "")
        {
            // An empty stored list gives an empty array, so no option is preselected.
            str1 = YXProsxid.Split(',');
        }
        else
        {
            str1 = new string[0];
        }
        DataRow drow; 
        String check;
        SqlDataReader dr1;
        for (int i = 0; i < dt.Rows.Count; i++)
        {
            drow = dt.Rows[i];
            str = str + drow["yx_name"].ToString() + ":";
            sql = "select * from yx_prosx where yx_parentid=" + drow["yx_id"] + "";
            dr1 = Exc_sql.Re_dr(sql);
            //如果单选
            if (Convert.ToInt32(drow["yx_check"]) != 1)
            {
                str += "<select name=prosx><option value='0'>请选择</option>";
                while (dr1.Read())
                {
                    check = "";
                    for (int j = 0; j < str1.Length; j++)
                    {
                        // Ids are compared as integers, so each piece of the stored list must
                        // parse or Convert.ToInt32 throws.
                        if (Convert.ToInt32(str1[j]) == Convert.ToInt32(dr1["yx_id"]))
                        {
                            check = "selected";
                        }
                    }
                    str += "<option " + check + " value=" + dr1["yx_id"] + ">" + dr1["yx_name"].ToString() + "</option>";
                }
                str += "</select><br>";
                dr1.Close();
            }
            else
            {
                while (dr1.Read())
                {
                    check = "";
                    for (int j = 0; j < str1.Length; j++)
                    {
                        if (Convert.ToInt32(str1[j]) == Convert.ToInt32(dr1["yx_id"]))
                        {
                            check = "checked";
                        }
                    }
                    str += "<input type=checkbox " + check + " name=prosx value=" + dr1["yx_id"] + ">" + dr1["yx_name"].ToString() + "";
                }
                str += "<br>";
                dr1.Close();
            }            
        }
        return str;
    }
    //显示品牌
    public string product_pp()
    {
        int classid = moreclassid;
        string ppid = "";
        // yx_classid on a brand holds a comma list. Wrapping both sides in commas matches whole
        // ids only: class 5 matches "3,5" but not "15".
        string sql = "select yx_id,yx_pinpainame from yx_pinpai where ','+yx_classid+',' like '%," + classid + ",%'";
        string pp = "";
        SqlDataReader dr = Exc_sql.Re_dr(sql);
        pp += "<select name=propp><option value='0'>请选择</option>";
        while (dr.Read())
        {
            ppid = "";
            // Only the brand equal to the stored pinpai gets selected; 0 selects nothing beyond
            // the placeholder option.
            if (pinpai == Convert.ToInt32(dr["yx_id"]))
            {
                ppid = "selected";
            }
            pp += "<option " + ppid + " value=" + dr["yx_id"] + ">" + dr["yx_pinpainame"].ToString() + "</option>";
        }
        pp += "</select>";
        dr.Close();
        return pp;
    }
    //判断是否要显示品牌
    public bool product_ppdis(int classid)
    {
        // Same whole-id comma match as product_pp, counted instead of listed, so the brand panel
        // shows exactly when product_pp has at least one option.
        string sql = "select count(yx_id) from yx_pinpai where ','+yx_classid+',' like '%," + classid + ",%'";
        int num = Exc_sql.YX_Execint(sql);
        if (num == 0)
        {
            return false;
        }
        else
        {
            return true;
        }
    }
    public bool product_sxdis(int classid)
    {
        //执行语句
        string sql = "";
        //判断有没有继承属性
        Exc_sql.Open();
        string paientcsid = "";
        // Uses the same inheritance lookup and query as product_sx, so the panel decision and the
        // rendered attributes follow the same class.
        sql = "select yx_paientcsid from YX_ProductClass where yx_id=" + classid + "";
        SqlDataReader dr = Exc_sql.Re_dr(sql);
        if (dr.Read())
        {
            paientcsid = dr[0].ToString();
        }
        dr.Close();
        //没有继承则显示当前级属性
        if (paientcsid == null || paientcsid == "")
        {
            sql = "select * from yx_prosx where yx_id in (select distinct(yx_parentid) from yx_prosx where yx_parentid in (select yx_id from yx_prosx where yx_classid=" + classid + " and yx_parentid=0 ))";
        }
        //有继承则显示继承级属性
        else
        {
            sql = "select * from yx_prosx where yx_id in (select distinct(yx_parentid) from yx_prosx where yx_parentid in (select yx_id from yx_prosx where yx_classid=" + paientcsid + " and yx_parentid=0 ))";
        }
        int num = Exc_sql.YX_Execint(sql);        
        if (num == 0)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// Collects every field from the posted form, stops the request with a message at the first
    /// failed check, then overwrites the product row and switches to the result panel.
    /// </summary>
    protected void Button1_Click(object sender, EventArgs e)
    {
        int userid = top_vip1.user_id;
        int progmfs = 0;
     
        int proclassid=0;  
        int id;  
        string prosx = ""; 
        string propp = ""; 
        string spic = ""; 
       
        string procon = "";
        int skinstyle=0;       
        int pronum = 0;
        int proyxq = 0;
        int prosf = 0;
        int procs = 0;
        int proxj = 0;
        int probx = 0;
        int prohp = 0;       
        int shopclassid=0;        
        int prosjsj = 0;       
        int projyfs = 0;
        string proname = "";
        int proyhdyf = 0;
        
        double py_price = 0;
        double kd_price = 0;
        double ems_price = 0;
        double proprice = 0;
        int progmcount=0;
        
        double auc_price = 0;
        double addprice = 0;
        // The product id comes from the hidden yx_id field that bind or Page_Load filled.
        id = ChangeHope.ChangeHope_fc.Checknumber(yx_id.Value);
        //类别
        if (yx_classid.Value == null || yx_classid.Value == "")
        {
            ChangeHope.ChangeHope_fc.Show_Msg("请选择商品分类");
            // Response.End stops the request here, so none of the later code runs after a failed
            // check.
            Response.End();
        }
        else
        {
            proclassid = Convert.ToInt32(yx_classid.Value);
        }     

        // Only a missing field is rejected; an empty title passes this check.
        if (Request.Form["stitle"] == null)
        {
            ChangeHope.ChangeHope_fc.Show_Msg("请填写商品名称");
            Response.End();
        }
        else
        {
            proname = Request.Form["stitle"];

        }
        if (Request.Form["prosx"] != null)
        {
            prosx = Request.Form["prosx"];
        }
        if (Request.Form["propp"] != null)
        {
            propp = Request.Form["propp"];
        }
        if (Request.Form["content"] != null)
        {
            procon = Server.HtmlEncode(Request.Form["content"]);
        }
        else
        {
            ChangeHope.ChangeHope_fc.Show_Msg("请填写商品说明");
            Response.End();
        }
        // Convert.ToInt32 returns 0 for a null string, so fields read this way default to 0 when
        // they are absent from the post.
        skinstyle = Convert.ToInt32(Request.Form["SkinStyle"]);
        if (Request.Form["dwNum"] != null)
        {
            if (!ChangeHope.ChangeHope_fc.RteNum(Request.Form["dwNum"]))
            {
                ChangeHope.ChangeHope_fc.Show_Msg("商品数量必须为数字");
                Response.End();
            }
            else if (Convert.ToInt32(Request.Form["dwNum"]) < Convert.ToInt32(Label1.Text.Trim()))
            {
                ChangeHope.ChangeHope_fc.Show_Msg("商品数量小于团购数量");
                Response.End();
            }
            else
            {
                pronum = Convert.ToInt32(Request.Form["dwNum"]);
            }
        }
        else
        {
            ChangeHope.ChangeHope_fc.Show_Msg("请填写商品数量");
            Response.End();
        }
        proyxq = Convert.ToInt32(Request.Form["dwValidDuration"]);
        if (Request.Form["prov"] != null)
        {
            prosf = Convert.ToInt32(Request.Form["prov"]);
        }
        if (Request.Form["city"] != null)
        {
            procs = Convert.ToInt32(Request.Form["city"]);
        }
        proxj = Convert.ToInt32(Request.Form["cNewType"]);
        probx = Convert.ToInt32(Request.Form["cRepairType"]);
        prohp = Convert.ToInt32(Request.Form["cInvoiceType"]);
        if (Request.Form["sShopClassid"] != null)
        {
            shopclassid = Convert.ToInt32(Request.Form["sShopClassid"]);
        }
        prosjsj = Convert.ToInt32(Request.Form["pro_sjsj"]);
        proyhdyf = Convert.ToInt32(Request.Form["cTransportType"]);
        if (Request.Form["dwNormalMailPrice"] != null)
        {
            py_price = Convert.ToDouble(Request.Form["dwNormalMailPrice"]);
        }
        if (Request.Form["dwExpressMailPrice"] != null)
        {
            kd_price = Convert.ToDouble(Request.Form["dwExpressMailPrice"]);
        }
        if (Request.Form["dwEMSMailPrice"] != null)
        {
            ems_price = Convert.ToSingle(Request.Form["dwEMSMailPrice"]);
        }
        if (Request.Form["dwPrice_bin"] != null)
        {
            proprice = Convert.ToDouble(Request.Form["dwPrice_bin"]);
        }
        if (Request.Form["dwOpNum"] != null)
        {
            progmcount = Convert.ToInt32(Request.Form["dwOpNum"]);
        }
        if (Request.Form["dwPrice_auc"]  != null)
        {
            auc_price = Convert.ToDouble(Request.Form["dwPrice_auc"]);
        }
        if (Request.Form["dwPriceToAdd"] != null)
        {
            addprice = Convert.ToDouble(Request.Form["dwPriceToAdd"]);
        }
        //发布方式
        projyfs = Convert.ToInt32(Request.Form["cSendType"]);
        if (Request.Form["yx_gmfs"] != null) //用于购买数量判断
        {
            // Hidden values "1" and "2" become 0 (fixed price) and 1 (auction), the same codes
            // bind reads from YX_progmfs.
            progmfs = Convert.ToInt32(Request.Form["yx_gmfs"])-1;
        }
        else
        {
            ChangeHope.ChangeHope_fc.Show_Msg("参数错误");
            Response.End();
        }


        if (progmfs == 1)
        {
            // For auctions the stored price is the auction start price rather than the fixed price
            // field.
            proprice = auc_price;
        }        
        if (photo.FileName.Trim() != null && photo.FileName.Trim() != "")
        {
            // Stores the upload under YX_UpFile/Small with the listed image types and a length
            // limit of 500; the generated name becomes the new picture path.
            UploadFilePic up = new UploadFilePic();
            up._dirUrl = "\\YX_UpFile\\Small\\";
            up._weburl = "YX_UpFile/Small/";
            up._PicType = "jpeg|jpg|bmp|gif";
            up.FileLength = 500;
            up.UploadPic(photo);
            spic = up._NewFileName;
            try
            {
                string webRoot = System.IO.Path.GetFullPath(Server.MapPath("~"));
                // A trailing separator makes the prefix test below match only whole folder names.
                if (!webRoot.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
                {
                    webRoot += System.IO.Path.DirectorySeparatorChar;
                }
                // The old picture is looked up by both product id and user id, so only this user's
                // own row supplies a path.
                SqlCommand picCmd = new SqlCommand("select yx_spic from yx_product where yx_id=@yx_id and yx_userid=@yx_userid", Exc_sql.con);
                picCmd.Parameters.AddWithValue("@yx_id", id);
                picCmd.Parameters.AddWithValue("@yx_userid", userid);
                Exc_sql.Open();
                string ownPic = Convert.ToString(picCmd.ExecuteScalar());
                Exc_sql.Close();
                string oldPic = System.IO.Path.GetFullPath(Server.MapPath("~") + ownPic);
                // GetFullPath has already resolved relative segments, so the old file is deleted
                // only when its full path lies inside the Small upload folder under the web root.
                if (oldPic.StartsWith(System.IO.Path.Combine(webRoot, "YX_UpFile", "Small") + System.IO.Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))
                {
                    System.IO.File.Delete(oldPic);
                }
            }
            catch
            {//图片文件如果不存在，程序会出错
            }
        }
        // When no new file was stored, the picture path saved in the hidden field by bind is kept.
        if (spic == "" && Request["hidpic"] != null && Request["hidpic"] != "")
        {
            spic = Request["hidpic"];
        }
        ChangHope_Product Pro = new ChangHope_Product();
        Pro.Open();
        Pro.YXUserid = userid;
        Pro.YXClass = proclassid;
        Pro.YXProductName = proname;
        Pro.YXEMS = Convert.ToDouble(dwEMSMailPrice.Text.Trim());
        Pro.YXProsxid = prosx;
        Pro.YXproskin = skinstyle;
        Pro.YXPinPai = propp;
        Pro.YXSpic = spic;
        Pro.YXProCon = procon;
        // Stock and listed quantity are both set from the posted quantity.
        Pro.YXYnNum = pronum;
        Pro.YXKcNum = pronum;
        Pro.YXProyxq = proyxq;
        Pro.YXProsf = prosf;
        Pro.YXProcs = procs;
        Pro.YXProyb = proxj;
        Pro.YXProbx = probx;
        Pro.YXProhp = prohp;
        Pro.YXProSHopclass = shopclassid;
        Pro.YXsj = prosjsj;
        Pro.YXProyfdyf = proyhdyf;
        Pro.YXPropy = py_price;
        Pro.YXProkd = kd_price;
        Pro.YXProPrice = proprice;
        Pro.YXProgmcount = progmcount;
        Pro.YXProjjpd = addprice;
        Pro.YXProjyfs = projyfs;
        Pro.YXProgmfs = progmfs;
        try
        {
            // Edit_Pro updates the existing row for this id. Any failure is rethrown with the
            // original as inner exception, and the finally block closes the product object either
            // way.
            Pro.Edit_Pro(id);
        }
        catch (Exception Mye)
        {
            throw new Exception(Mye.Message, Mye);
        }
        finally
        {
            Pro.Close();
        }
        // Hides the form and shows the result panel, linking to the public page for this product.
        panel3.Visible = true;
        insertpro.Visible = false;
        HyperLink2.NavigateUrl = "../showproduct.aspx?yx_mid=" + id + "";
    }

    //数据绑定
    public void xinjiu(int id)
    { 
    
        // Code 1 maps to index 0, 2 to index 1, and every other code to index 2.
        if(id==1)
        { 
        cNewType.SelectedIndex=0;
        }
        else if(id==2)
        { 
        cNewType.SelectedIndex=1;
        }
        else
        {
        cNewType.SelectedIndex=2;
        }
    }
    public void yxq(int id)
    {
        // Only 7 selects the first entry; every other value selects the second.
        if (id == 7)
        {
            dwValidDuration.SelectedIndex = 0;
        }
        else
        {
            dwValidDuration.SelectedIndex = 1;
        }
    }
    public void fp(int id)
    {
        // Code 1 selects the first entry, anything else the second.
        if (id == 1)
        {
            cInvoiceType.SelectedIndex = 0;
        }
        else
        {
            cInvoiceType.SelectedIndex = 1;
        }
    }
    public void bx(int id)
    {
        // Code 1 selects the first entry, anything else the second.
        if (id == 1)
        {
            cRepairType.SelectedIndex = 0;
        }
        else
        {
            cRepairType.SelectedIndex = 1;
        }
    }

    public void cty(int id)
    {
        // Codes 1 to 6 map to indexes 0 to 5. Any other code leaves the current selection as it
        // is, which can be the option Transactions marked selected.
        if (id == 1)
        {
            cSendType.SelectedIndex = 0;
        }
        else if (id == 2)
        {
            cSendType.SelectedIndex = 1;
        }
        else if (id == 3)
        {
            cSendType.SelectedIndex = 2;
        }
        else if (id == 4)
        {
            cSendType.SelectedIndex = 3;
        }
        else if (id == 5)
        {
            cSendType.SelectedIndex = 4;
        }
        else if (id == 6)
        {
            cSendType.SelectedIndex = 5;
        }
    }
    public void ctt(int id)
    {
        // Code 1 selects the first entry, anything else the second; bind also keeps the raw value
        // in yhdyf for yh().
        if (id == 1)
        {
            cTransportType.SelectedIndex = 0;
        }
        else
        {
            cTransportType.SelectedIndex = 1;
        }
    }

    //省市
    public void area()
    {
        // Writes a script straight into the response at the point of the call. The script fills
        // the province list with sf and then the city list for the selected province with city.
        string str;
        str = "<script language=javascript>window.onload = function(){province(" + sf + ");cityName(document.form1.prov.value," + city + ");}</script>";
        Response.Write(str);
    }
    //是否有用户更多运费
    public void yh()
    {
        // Writes an empty string unless yhdyf is 1; in that case the script hides the element with
        // id cdcf.
        string str_km;
        str_km = "";
        if (yhdyf == 1)
        {
            str_km = "<script language=javascript>document.getElementById('cdcf').style.display='none';</script>";
        }
        Response.Write(str_km);
    }

    //是否开启在线交易
    public void Transactions()
    {
            // Each enabled payment record for the user adds options 4, 5 and/or 6 when its account
            // fields are filled. Option 6 is marked selected. When several records match, the same
            // options are added again for each of them.
            int UserZXJY = Exc_sql.YX_Execint("select count(*) from YX_Onlinepayment where YX_Hankok=1 and yx_userid=" + top_vip1.user_id + "");
            if (UserZXJY > 0)
            {
                //状态开启
                string sql = "select * from YX_Onlinepayment where YX_Hankok=1 and yx_userid=" + top_vip1.user_id + "";
                SqlDataReader dr = Exc_sql.Re_dr(sql);
                while (dr.Read())
                {
                    if (dr["YX_AdiUser"].ToString() != "")
                    {
                        ListItem fk = new ListItem("支付宝交易", "4");
                        cSendType.Items.Add(fk);
                    }
                    if (dr["YX_HanKUser"].ToString() != "" && dr["YX_HankXX"].ToString() != "")
                    {
                        ListItem fk = new ListItem("网银支付", "5");
                        cSendType.Items.Add(fk);
                    }
                    if(dr["YX_CaiFuTongUser"].ToString() != "" && dr["YX_CaiFuTongKey"].ToString() != "")
                    {
                        ListItem fk = new ListItem("财付通支付", "6");
                        fk.Selected = true;
                        cSendType.Items.Add(fk);
                    }
                    else if (dr["YX_CaiFuTongZH"].ToString() != "")
                    {
                        ListItem fk = new ListItem("财付通支付", "6");
                        fk.Selected = true;
                        cSendType.Items.Add(fk);
                    }
                }
                dr.Close();
            }
    }

    //设置URL
    public string SetUrl()
    {
        // Returns whatever ChangHope_DB.System_Title gives, unchanged.
        ChangHope_DB db = new ChangHope_DB();
        string url = db.System_Title();
        return url;
    }
}
