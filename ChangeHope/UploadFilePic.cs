/*
 * Saves one uploaded image after checking its extension against the |-separated _PicType list and
 * its size against FileLength kilobytes. Set the public fields before calling UploadPic. On
 * success, _NewFileName holds _weburl plus the generated file name.
 */
using System;
using System.IO;
using System.Web;
using System.Web.UI.WebControls;

namespace ChangeHope
{
    /// <summary>
    /// 图片上传：存到网站根目录下_dirUrl，新文件名为_weburl加唯一名
    /// </summary>
    public class UploadFilePic
    {
        public string _dirUrl = "";
        public string _weburl = "";
        public string _PicType = "jpeg|jpg|bmp|gif";
        /// <summary>大小上限(KB)</summary>
        public int FileLength = 100;
        public string _NewFileName = "";

        public void UploadPic(FileUpload file)
        {
            HttpContext context = HttpContext.Current;
            string ext = Path.GetExtension(file.FileName).TrimStart('.').ToLowerInvariant();
            string msg = null;
            // Both sides are lower-cased, so "Photo.JPG" matches "jpg".
            if (Array.IndexOf(_PicType.ToLowerInvariant().Split('|'), ext) < 0)
            {
                msg = "只能上传" + _PicType + "格式的图片";
            }
            else if (file.PostedFile.ContentLength > FileLength * 1024)
            {
                // With the default of 100, the limit is 102400 bytes.
                msg = "图片不能大于" + FileLength + "K";
            }
            if (msg != null)
            {
                ChangeHope_fc.Show_Msg(msg);
                // Response.End stops the request, so a rejected file is never saved.
                context.Response.End();
            }
            // Slashes are trimmed so that Path.Combine does not treat "/upload" as rooted and drop
            // the site root.
            string dir = Path.Combine(context.Server.MapPath("~/"), _dirUrl.Replace('\\', '/').Trim('/'));
            Directory.CreateDirectory(dir);
            string name = DateTime.Now.ToString("yyyyMMddHHmmssfff") + Guid.NewGuid().ToString("N").Substring(0, 6) + "." + ext;
            file.SaveAs(Path.Combine(dir, name));
            _NewFileName = _weburl + name;
        }
    }
}
