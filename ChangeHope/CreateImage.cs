/*
 * Generates a four-character captcha, stores it in Session["CheckCode"] and replaces the response
 * with a 64x24 PNG that shows it among noise lines and dots. The session value is set before
 * drawing, so it changes on every request for the image, and the handler needs session state.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Web;

namespace ChangeHope
{
    /// <summary>
    /// 验证码图片：每次请求生成新的4位验证码，存入Session["CheckCode"]，画成图片作为响应
    /// </summary>
    public class CreateImage
    {
        private const string Chars = "23456789ABCDEFGHJKLMNPQRSTUVWXYZ";

        public static void DrawImage()
        {
            HttpContext context = HttpContext.Current;
            // Seeding from a Guid hash keeps two Random instances created in the same instant from
            // producing the same code.
            Random random = new Random(Guid.NewGuid().GetHashCode());
            char[] code = new char[4];
            for (int i = 0; i < code.Length; i++)
            {
                code[i] = Chars[random.Next(Chars.Length)];
            }
            context.Session["CheckCode"] = new string(code);

            using (Bitmap image = new Bitmap(64, 24))
            using (Graphics g = Graphics.FromImage(image))
            using (Font font = new Font(FontFamily.GenericSansSerif, 13, FontStyle.Bold, GraphicsUnit.Pixel))
            {
                g.Clear(Color.White);
                for (int i = 0; i < 6; i++)
                {
                    g.DrawLine(Pens.Silver, random.Next(image.Width), random.Next(image.Height), random.Next(image.Width), random.Next(image.Height));
                }
                for (int i = 0; i < code.Length; i++)
                {
                    // Characters start at x = 4, 18, 32 and 46, 14 pixels apart, each with a
                    // random top offset from 1 to 5.
                    g.DrawString(code[i].ToString(), font, Brushes.DarkBlue, 4 + i * 14, random.Next(1, 6));
                }
                for (int i = 0; i < 60; i++)
                {
                    image.SetPixel(random.Next(image.Width), random.Next(image.Height), Color.FromArgb(random.Next(256), random.Next(256), random.Next(256)));
                }
                g.DrawRectangle(Pens.Gray, 0, 0, image.Width - 1, image.Height - 1);
                using (MemoryStream ms = new MemoryStream())
                {
                    // PNG encoding needs a seekable stream, so the image is saved to a
                    // MemoryStream first.
                    image.Save(ms, ImageFormat.Png);
                    // ClearContent drops anything already buffered, so only the image bytes are
                    // sent.
                    context.Response.ClearContent();
                    context.Response.ContentType = "image/png";
                    context.Response.BinaryWrite(ms.ToArray());
                }
            }
        }
    }
}
