/*
 * Collects a logged-in member's real name, ID card details, phone, address and an optional ID-card
 * photo, and saves them for verification. Page_Load turns away visitors without the login cookie,
 * stops with a message when YX_Save.shopkd(user_id, true) returns 0, and otherwise fills sName
 * from yx_usertname. Button1_Click uploads the photo and lets checksfz end the request when
 * another member already holds the card number. It then writes all fields with YX_Authentication
 * set to 2 and shows Panel2 in place of Panel1. Every query is keyed on user_id, which is read
 * from the cookie on each access.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text;
using System.Security.Cryptography;
using System.Data.SqlClient;
using ChangeHope;

public partial class Vipuser_Vipuseryz :System.Web.UI.Page
{
    private int userid;
    /// <summary>
    /// Reads CH_userid from the login cookie on every get; without the cookie it returns the last
    /// value kept in userid, which starts at 0.
    /// </summary>
    public int user_id
    {
        //用用户编号
        get
        {
            if (Request.Cookies[CHP.ProductPages.ProductCMS.GetCookieName()] != null)
            {
                userid = Convert.ToInt32(Request.Cookies[CHP.ProductPages.ProductCMS.GetCookieName()].Values["CH_userid"]);
            }

            return userid;

        }

    }
    protected void Page_Load(object sender, EventArgs e)
    {
        if (Request.Cookies[CHP.ProductPages.ProductCMS.GetCookieName()] == null)//判断是否登陆
        {
            ChangeHope.ChangeHope_fc.Show_Msg("请先登录", "../default.aspx");//提示信息
            Response.End();
        }

        if (ChangeHope.YX_Save.shopkd(user_id, true) == 0)
        {
            ChangeHope.ChangeHope_fc.Show_Msg("你已经是认证会员");
            Response.End();
        }

        YX_sql obj = new YX_sql();
        this.sName.Text = obj.YX_GetObj("select yx_usertname from yx_userinfo where yx_userid=" + user_id + "").ToString();
        obj.Close();
    }
    protected void Button1_Click(object sender, EventArgs e) //修改用户信息
    {

        YX_sql obj = new YX_sql();

        string imgNewFileName="";

        if (photo.FileName != null && photo.FileName != "")
        {
            UploadFilePic upload = new UploadFilePic();

            upload._dirUrl = "\\YX_UpFile\\Usercard\\";
            upload._weburl = "YX_UpFile/Usercard/";
            upload._PicType = "jpeg|jpg|bmp|gif";
            upload.FileLength = 300;
            upload.UploadPic(photo);
            imgNewFileName = upload._NewFileName; 
            
        }

        string sIdentityCardNum = Request["sIdentityCardNum"].ToString();
        // Runs before the update; if the card number is taken it ends the response, so nothing
        // below it runs.
        checksfz(sIdentityCardNum);
        string sName = Request["sName"].ToString();
        string cIdentitycardType = Request["cIdentitycardType"].ToString();
        string Telephone = Request["Telephone"].ToString();
        string Address = Request["Address"].ToString();
        // This statement sets YX_Authentication to 2 regardless of the form; all other columns
        // come from the form and the upload.
        string UpdateStr = "update yx_userinfo set yx_userTname=@sName,YX_user_icd=@cIdentitycardType,yx_sfzpic=@sfzpic,YX_Authentication=2,YX_Mobel=@Telephone,yx_useraddr=@Address,yx_sfz=@sIdentityCardNum where yx_userid=@userid";//--执行SQL语言
        try
        {

            SqlConnection conn = obj.con;
            conn.Open();
            SqlCommand cmd = new SqlCommand(UpdateStr, conn);
            cmd.Parameters.AddWithValue("@sName", sName);
            cmd.Parameters.AddWithValue("@cIdentitycardType", cIdentitycardType);
            cmd.Parameters.AddWithValue("@sfzpic", imgNewFileName);
            cmd.Parameters.AddWithValue("@Telephone", Telephone);
            cmd.Parameters.AddWithValue("@Address", Address);
            cmd.Parameters.AddWithValue("@sIdentityCardNum", sIdentityCardNum);
            cmd.Parameters.AddWithValue("@userid", user_id);
            cmd.ExecuteNonQuery();
            conn.Close();
            Panel1.Visible = false;
            Panel2.Visible = true;
        }

        catch
        {
            // Any failure opening the connection or running the update ends here: the panels stay
            // unchanged and only this line is written.
            Response.Write("用户认证信息时出错！<br>");
        }

        obj.Close();

    }

    

    public string SetUrl()//系统URL
    {
        ChangHope_DB SetTitle = new ChangHope_DB();

        string url = SetTitle.System_Title();

        return url;
    }
    /// <summary>
    /// 验证身份证
    /// </summary>
    /// <param name="sfz"></param>
    public void checksfz(string sfz)
    {
        YX_sql obj = new YX_sql();
        SqlConnection conn = obj.con;
        conn.Open();
        // The member's own row is excluded, so submitting the number already on one's own record
        // passes.
        SqlCommand cmd = new SqlCommand("select count(*) from yx_userinfo where yx_sfz=@sfz and yx_userid<>@userid", conn);
        cmd.Parameters.AddWithValue("@sfz", sfz);
        cmd.Parameters.AddWithValue("@userid", user_id);
        int count = Convert.ToInt32(cmd.ExecuteScalar());
        conn.Close();
        
        if (count != 0)
        {
            ChangeHope.ChangeHope_fc.Show_Msg("此身份证已被使用,请填写正确的的身份证!");
            Response.End();
        }

    }
}
