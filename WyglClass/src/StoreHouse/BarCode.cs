/*
 * Renders text as a fixed-size CODE 128 barcode image through ZXing's BarcodeWriter.
 */
using System;
using System.Drawing;
using ZXing;
using ZXing.Common;

namespace WyglClass.StoreHouse
{
    /// <summary>
    /// 条形码生成（物资条码图片），由 ZXing.Net 绘制
    /// </summary>
    public class BarCode
    {
        private int width = 300;
        private int height = 80;

        /// <summary>
        /// 生成 CODE128 条形码图片
        /// </summary>
        /// <param name="code">条码内容</param>
        public Image EncodeCODE128(string code)
        {
            BarcodeWriter writer = new BarcodeWriter();
            writer.Format = BarcodeFormat.CODE_128;
            // The size comes from the 300 by 80 fields. PureBarcode false keeps the readable text
            // under the bars, and Margin 10 adds blank space around them.
            writer.Options = new EncodingOptions { Width = width, Height = height, Margin = 10, PureBarcode = false };
            return writer.Write(code);
        }
    }
}
