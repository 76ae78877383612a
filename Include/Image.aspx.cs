/*
 * Web page whose only work on each load is calling ChangeHope.CreateImage.DrawImage.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public partial class Include_Image : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        // Runs on every request, postbacks included, since nothing checks IsPostBack.
        ChangeHope.CreateImage.DrawImage();
    }
}
