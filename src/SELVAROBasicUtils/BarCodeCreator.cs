using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using ZXing;
using ZXing.Common;

namespace SELVAROBasicUtils
{
    /// <summary>
    /// Draws an EAN-13 barcode (the symbology the SBPL path asks the printer for) and returns it
    /// as BMP bytes.
    /// </summary>
    public class BarCodeCreator
    {
        private string sadrzaj;

        public BarCodeCreator(string sadrzaj)
        {
            this.sadrzaj = sadrzaj;
        }

        public byte[] renderToBMP()
        {
            using (Bitmap bmp = nacrtaj())
            {
                return uBMP(bmp);
            }
        }

        /// <summary>
        /// The barcode turned by 90 degrees, to run down the label's left side.
        /// </summary>
        public byte[] renderToRotatedBMP()
        {
            using (Bitmap bmp = nacrtaj())
            using (Bitmap okrenut = new Bitmap(bmp.Height, bmp.Width))
            {
                // Drawn turned instead of RotateFlip, which crashes libgdiplus on this bitmap.
                using (Graphics g = Graphics.FromImage(okrenut))
                {
                    g.TranslateTransform(bmp.Height, 0);
                    g.RotateTransform(90);
                    g.DrawImage(bmp, 0, 0, bmp.Width, bmp.Height);
                }
                return uBMP(okrenut);
            }
        }

        private Bitmap nacrtaj()
        {
            BarcodeWriter writer = new BarcodeWriter();
            writer.Format = BarcodeFormat.EAN_13;
            writer.Options = new EncodingOptions { Width = 370, Height = 70, Margin = 0 };
            return writer.Write(sadrzaj);
        }

        private static byte[] uBMP(Bitmap bmp)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                bmp.Save(ms, ImageFormat.Bmp);
                return ms.ToArray();
            }
        }
    }
}
