/*
 * Merges a plain red 10x10 logo into a plain black 100x100 code image at ratio 0.2, then probes
 * single pixels to check the logo's size, its position, the white frame and the untouched rest.
 */
using System.Drawing;
using WyglClass.StoreHouseNew;
using Xunit;

namespace WyglClass.Tests
{
    // 资产二维码合入标志图：标志按比例缩放后居中，周围留白框，二维码其余部分不变
    public class StoreNewImageUtilityTests
    {
        [Fact]
        public void MergeQrImg_CentresScaledLogoOnQrCode()
        {
            using (Bitmap qr = new Bitmap(100, 100))
            using (Bitmap logo = new Bitmap(10, 10))
            {
                using (Graphics g = Graphics.FromImage(qr)) g.Clear(Color.Black);
                using (Graphics g = Graphics.FromImage(logo)) g.Clear(Color.Red);

                using (Bitmap merged = new ImageUtility().MergeQrImg(qr, logo, 0.2))
                {
                    Assert.Equal(100, merged.Width);
                    Assert.Equal(100, merged.Height);
                    // 标志 20x20 位于 (40,40)-(59,59)
                    Assert.Equal(Color.Red.ToArgb(), merged.GetPixel(50, 50).ToArgb());
                    // (41,58) sits near the logo's lower-left corner, so the scaled logo must fill
                    // its whole 20x20 square, not only the middle.
                    Assert.Equal(Color.Red.ToArgb(), merged.GetPixel(41, 58).ToArgb());
                    // 标志外 2 像素白框
                    Assert.Equal(Color.White.ToArgb(), merged.GetPixel(38, 50).ToArgb());
                    // 二维码其余部分
                    Assert.Equal(Color.Black.ToArgb(), merged.GetPixel(5, 5).ToArgb());
                    // (30,50) lies ten pixels left of the logo, outside the 2-pixel frame, so the
                    // frame must stay that narrow.
                    Assert.Equal(Color.Black.ToArgb(), merged.GetPixel(30, 50).ToArgb());
                }
            }
        }
    }
}
