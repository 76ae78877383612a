/*
 * Holds the editable fields of one product and uses Edit_Pro to write them to the YX_Product row
 * with the given ID that belongs to YXUserid. Callers set the properties first, then call
 * Edit_Pro, then call Close, because Edit_Pro opens the instance's own YX_sql connection and
 * leaves it open. If the ID and member match no row, the update changes nothing and raises no
 * error.
 */
using System.Data.SqlClient;

namespace ChangeHope
{
    /// <summary>
    /// 商品：设置属性后Edit_Pro写入会员YXUserid的商品
    /// </summary>
    public class ChangHope_Product
    {
        /// <summary>
        /// One connection per instance, shared by Open, Close and Edit_Pro.
        /// </summary>
        private YX_sql sql = new YX_sql();

        public int YXUserid { get; set; }
        public int YXClass { get; set; }
        public string YXProductName { get; set; }
        public double YXEMS { get; set; }
        public string YXProsxid { get; set; }
        public int YXproskin { get; set; }
        public string YXPinPai { get; set; }
        public string YXSpic { get; set; }
        public string YXProCon { get; set; }
        public int YXYnNum { get; set; }
        public int YXKcNum { get; set; }
        public int YXProyxq { get; set; }
        public int YXProsf { get; set; }
        public int YXProcs { get; set; }
        public int YXProyb { get; set; }
        public int YXProbx { get; set; }
        public int YXProhp { get; set; }
        public int YXProSHopclass { get; set; }
        public int YXsj { get; set; }
        public int YXProyfdyf { get; set; }
        public double YXPropy { get; set; }
        public double YXProkd { get; set; }
        public double YXProPrice { get; set; }
        public int YXProgmcount { get; set; }
        public double YXProjjpd { get; set; }
        public int YXProjyfs { get; set; }
        public int YXProgmfs { get; set; }

        public void Open()
        {
            sql.Open();
        }

        public void Close()
        {
            sql.Close();
        }

        /// <summary>修改商品</summary>
        public void Edit_Pro(int id)
        {
            int pinpai;
            // YXPinPai is text but the column takes an integer: a null or non-numeric value makes
            // TryParse leave pinpai at 0, so 0 is stored.
            int.TryParse(YXPinPai, out pinpai);
            // The command is tied to sql.con before the connection is opened, which works because
            // it only has to be open when the command runs. Several parameter names differ from
            // the property names: YXProsf feeds @YX_sf, YXsj feeds @YX_sjsj, YXProyfdyf feeds
            // @YX_yhdyf and YXProjjpd feeds @YX_projjfd.
            SqlCommand cmd = new SqlCommand("update YX_Product set YX_Class=@YX_Class,YX_ProductName=@YX_ProductName,yx_EMS=@yx_EMS,YX_prosxid=@YX_prosxid,"
                + "YX_proskin=@YX_proskin,YX_PinPai=@YX_PinPai,YX_Spic=@YX_Spic,YX_ProCon=@YX_ProCon,YX_YnNum=@YX_YnNum,YX_KcNum=@YX_KcNum,"
                + "YX_proyxq=@YX_proyxq,YX_sf=@YX_sf,YX_cs=@YX_cs,YX_yb=@YX_yb,YX_bx=@YX_bx,YX_hp=@YX_hp,yx_shopclassid=@yx_shopclassid,"
                + "YX_sjsj=@YX_sjsj,YX_yhdyf=@YX_yhdyf,YX_py=@YX_py,YX_kd=@YX_kd,YX_ProPrice=@YX_ProPrice,YX_gmcount=@YX_gmcount,"
                + "YX_projjfd=@YX_projjfd,YX_jyfs=@YX_jyfs,YX_progmfs=@YX_progmfs where yx_id=@yx_id and yx_userid=@yx_userid", sql.con);
            cmd.Parameters.AddWithValue("@YX_Class", YXClass);
            // Null strings are sent as "" because a parameter whose value is null counts as not
            // supplied, and the statement would fail.
            cmd.Parameters.AddWithValue("@YX_ProductName", YXProductName ?? "");
            cmd.Parameters.AddWithValue("@yx_EMS", YXEMS);
            cmd.Parameters.AddWithValue("@YX_prosxid", YXProsxid ?? "");
            cmd.Parameters.AddWithValue("@YX_proskin", YXproskin);
            cmd.Parameters.AddWithValue("@YX_PinPai", pinpai);
            cmd.Parameters.AddWithValue("@YX_Spic", YXSpic ?? "");
            cmd.Parameters.AddWithValue("@YX_ProCon", YXProCon ?? "");
            cmd.Parameters.AddWithValue("@YX_YnNum", YXYnNum);
            cmd.Parameters.AddWithValue("@YX_KcNum", YXKcNum);
            cmd.Parameters.AddWithValue("@YX_proyxq", YXProyxq);
            cmd.Parameters.AddWithValue("@YX_sf", YXProsf);
            cmd.Parameters.AddWithValue("@YX_cs", YXProcs);
            cmd.Parameters.AddWithValue("@YX_yb", YXProyb);
            cmd.Parameters.AddWithValue("@YX_bx", YXProbx);
            cmd.Parameters.AddWithValue("@YX_hp", YXProhp);
            cmd.Parameters.AddWithValue("@yx_shopclassid", YXProSHopclass);
            cmd.Parameters.AddWithValue("@YX_sjsj", YXsj);
            cmd.Parameters.AddWithValue("@YX_yhdyf", YXProyfdyf);
            cmd.Parameters.AddWithValue("@YX_py", YXPropy);
            cmd.Parameters.AddWithValue("@YX_kd", YXProkd);
            cmd.Parameters.AddWithValue("@YX_ProPrice", YXProPrice);
            cmd.Parameters.AddWithValue("@YX_gmcount", YXProgmcount);
            cmd.Parameters.AddWithValue("@YX_projjfd", YXProjjpd);
            cmd.Parameters.AddWithValue("@YX_jyfs", YXProjyfs);
            cmd.Parameters.AddWithValue("@YX_progmfs", YXProgmfs);
            // The member ID in the where clause keeps one member from changing another member's
            // product.
            cmd.Parameters.AddWithValue("@yx_id", id);
            cmd.Parameters.AddWithValue("@yx_userid", YXUserid);
            sql.Open();
            // The count of changed rows is discarded, and the connection stays open until Close is
            // called.
            cmd.ExecuteNonQuery();
        }
    }
}
