// Replacement for QRCodeLib's QRCodeEncoder (outside library, not available): encodes a text as a QR symbol and saves it as an image file, the work handed on to QRCoder.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using QRCoder;

namespace QRCodeLib
{
    public class QRCodeEncoder
    {
        private readonly int version;
        private readonly int scale;

        /// <summary>Size following the content, 4 pixels a module.</summary>
        public QRCodeEncoder()
            : this(0, 4)
        {
        }

        /// <param name="version">Symbol version 1..40; 0 lets the size follow the content.</param>
        /// <param name="scale">Pixels a module (at least 1).</param>
        public QRCodeEncoder(int version, int scale)
        {
            this.version = version;
            this.scale = Math.Max(1, scale);
        }

        /// <summary>Encodes the text (UTF-8, error correction M) and saves the symbol to the file, as JPEG for .jpg/.jpeg, BMP for .bmp, else PNG.</summary>
        public void EncodeAndSave(string content, string fileName)
        {
            using (QRCodeGenerator generator = new QRCodeGenerator())
            using (QRCodeData data = generator.CreateQrCode(content ?? string.Empty, QRCodeGenerator.ECCLevel.M, true, false, QRCodeGenerator.EciMode.Default, version > 0 ? version : -1))
            using (QRCode code = new QRCode(data))
            using (Bitmap image = code.GetGraphic(scale, Color.Black, Color.White, true))
            {
                string ext = (Path.GetExtension(fileName) ?? string.Empty).ToLowerInvariant();
                ImageFormat format = ext == ".jpg" || ext == ".jpeg" ? ImageFormat.Jpeg : ext == ".bmp" ? ImageFormat.Bmp : ImageFormat.Png;
                image.Save(fileName, format);
            }
        }
    }
}
