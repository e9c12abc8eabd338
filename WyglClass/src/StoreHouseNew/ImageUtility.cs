/*
 * Overlays a logo on the centre of a QR code. The code is copied onto a new bitmap of the same
 * size, a white pad 2 px wider than the logo on each side is painted, and the scaled logo is drawn
 * on top.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace WyglClass.StoreHouseNew
{
    /// <summary>
    /// 图片处理：二维码中间合入标志图
    /// </summary>
    public class ImageUtility
    {
        /// <summary>
        /// 把 logo 缩放到二维码边长的 rate 倍，居中画在二维码上，返回新图
        /// </summary>
        public Bitmap MergeQrImg(Bitmap qrImg, Bitmap logoImg, double rate)
        {
            Bitmap result = new Bitmap(qrImg.Width, qrImg.Height);
            int logoW = (int)(qrImg.Width * rate);
            int logoH = (int)(qrImg.Height * rate);
            // Centring example: for a 300 px code at rate 0.2, the logo is 60 px wide and is drawn
            // at offset (300 − 60) / 2 = 120.
            int x = (qrImg.Width - logoW) / 2;
            int y = (qrImg.Height - logoH) / 2;
            using (Graphics g = Graphics.FromImage(result))
            {
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.DrawImage(qrImg, 0, 0, qrImg.Width, qrImg.Height);
                // The pad keeps the logo edge from touching QR modules; it spans from x − 2 to x +
                // logoW + 2.
                g.FillRectangle(Brushes.White, x - 2, y - 2, logoW + 4, logoH + 4);
                g.DrawImage(logoImg, x, y, logoW, logoH);
            }
            return result;
        }
    }
}
