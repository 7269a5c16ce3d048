/*
 * Prints declaration labels with System.Drawing printing, one page per queued copy.
 * UcitajDeklaraciju renders a barcode image when only the barcode text is present, then enqueues
 * the declaration once for each copy. During Print, each page receives a clone of a custom 50 by
 * 40 mm page with zero margins. OnPrintPage takes one declaration from the queue, draws the
 * barcode strip on the left and text fields to its right, and asks for another page while the
 * queue is not empty. Layout sizes are static values in hundredths of an inch, and the text
 * heights are measured once and then shared by all instances.
 */
using SELVAROData.SELVAROArtikli;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;

namespace GalriDex.Prijem
{
    public class PrinterDeklaracija : PrintDocument,IPrinterDeklaracija
    {
        // This controls the initial page settings while printing.
        private PageSettings _pageSettings;
        private short _currentPage = 0;
        /// <summary>
        /// The barcode strip is 7 mm wide by 37 mm tall, which ToHoInch turns into 28 by 146
        /// hundredths of an inch.
        /// </summary>
        private static int BCw = ToHoInch(7);
        private static int BCh = ToHoInch(37);

        private static int topLeftOffset = ToHoInch(1);
        private static int topOffset = ToHoInch(1);


        private static int gutter1 = ToHoInch(1.6);

        private static int txtW = ToHoInch(39);
        /// <summary>
        /// Zero means the height has not been measured yet; OnPrintPage fills in all three heights
        /// from the first page's Graphics.
        /// </summary>
        private static int txtH1 = 0;
        private static int txtH2 = 0;
        private static int txtH3 = 0;
        private static int prored = ToHoInch(0.5);


        private static Font font1 = new Font("Arial", 6, FontStyle.Bold);
        private static Font font2 = new Font("Arial", 7); //Regular
        private static Font font2b = new Font("Arial", 7, FontStyle.Bold);
        private static Font font3 = new Font("Arial", 11, FontStyle.Bold);

        /// <summary>
        /// At 50 by 40 mm, the page is 197 by 157 hundredths of an inch, the unit PaperSize
        /// expects.
        /// </summary>
        static Size defaultPageSize = new Size(ToHoInch(50), ToHoInch(40));
        static Margins defaultMargins = new Margins(ToHoInch(0), ToHoInch(0), ToHoInch(0), ToHoInch(0));

        Queue<DeklaracijaData> deklaracije;
        public PrinterDeklaracija()
        {
            deklaracije = new Queue<DeklaracijaData>() ;

            _pageSettings = new PageSettings();

            // The paper size is named with the PaperKind.Custom text, and its dimensions come from
            // defaultPageSize.
            _pageSettings.PaperSize = new PaperSize(PaperKind.Custom.ToString(), defaultPageSize.Width, defaultPageSize.Height);
            _pageSettings.Margins = defaultMargins;

            // A StandardPrintController sends pages straight to the printer without the default
            // progress dialog.
            this.PrintController = new StandardPrintController();
        }

        public void UcitajDeklaraciju(DeklaracijaData dekl)
        {
            // The generated barcode is stored on the passed object, so every queued copy shares
            // the same image bytes.
            if(dekl.barkod==null && dekl.barkodstr != null)
            {
                dekl.barkod = generisiBarkod(dekl);
            }
            // Each copy is the same object reference: brojKopija 3 yields three pages, and 0 or a
            // negative value queues nothing.
            for (int i = 0; i < dekl.brojKopija;i++ )
            {
                deklaracije.Enqueue(dekl);
            }
        }

        protected override void OnBeginPrint(PrintEventArgs e)
        {
            base.OnBeginPrint(e);
            _currentPage = 0;
        }

        protected override void OnEndPrint(PrintEventArgs e)
        {
            base.OnEndPrint(e);
        }

        /// <summary>
        /// Both rulers are static, so all instances share them, and each page resets them before
        /// drawing.
        /// </summary>
        static int leftRuler = 0;
        static int topRuler = 0;

        protected override void OnPrintPage(PrintPageEventArgs e)
        {
            // Dequeue throws InvalidOperationException on an empty queue, so at least one
            // declaration must be queued before Print. Printed items are consumed, so printing
            // again needs a new load.
            DeklaracijaData data = deklaracije.Dequeue();

            if (data != null)
            {
                int X = 0;


                Rectangle area = new Rectangle(e.PageBounds.Left, e.PageBounds.Top, e.PageBounds.Width, e.PageBounds.Height);

                leftRuler = area.Left + e.PageSettings.Margins.Left + topLeftOffset;
                // With zero margins, text and barcode start 4 hundredths in from the left and 8
                // down from the top, because both offsets are about 1 mm.
                topRuler = area.Top + e.PageSettings.Margins.Top + topLeftOffset + topOffset;

                if (txtH1 == 0)
                {
                    txtH1 = Convert.ToInt32(e.Graphics.MeasureString("TEST", font1).Height);
                    txtH2 = Convert.ToInt32(e.Graphics.MeasureString("TEST", font2).Height);
                    txtH3 = Convert.ToInt32(e.Graphics.MeasureString("TEST", font3).Height);
                }

                e.Graphics.Clear(Color.White);

                if(data.barkod!=null)
                {
                    using(MemoryStream ms = new MemoryStream(data.barkod))
                    {
                        using (Bitmap bmp = new Bitmap(ms))
                        {
                            e.Graphics.DrawImage(bmp, new Rectangle(leftRuler, topRuler, BCw, BCh));
                        }
                    }
                }

                //Take into account left label side border
                leftRuler += BCw + gutter1;
                Rectangle zeroREct = new Rectangle(leftRuler, topRuler, txtW, txtH2);
                if(!data.deljena) e.Graphics.DrawString(data.artikal, font2b, Brushes.Black, zeroREct);

                // Rows advance by only 90% of the small font's line height to fit the 40 mm page.
                topRuler += Convert.ToInt32(txtH2 * 0.9);
                zeroREct.Y = topRuler;
                Rectangle pol1Rect = zeroREct;
                pol1Rect.Height = txtH3;
                e.Graphics.DrawString(data.brojPolice, font3, Brushes.Black, pol1Rect);

                topRuler += Convert.ToInt32(txtH3 * 0.95);
                pol1Rect.Y = topRuler;
                pol1Rect.Height = txtH3;
                e.Graphics.DrawString(data.brojPolice2, font3, Brushes.Black, pol1Rect);
                
                topRuler += txtH3 + prored;

                zeroREct.Y = topRuler;
                zeroREct.Height = txtH3;
                Rectangle katbrRect = zeroREct;
                X = Convert.ToInt32(e.Graphics.MeasureString("Kataloški br: ", font2).Width);
                katbrRect.X += X;
                katbrRect.Width -= X;
                katbrRect.Height = txtH3;
                // The catalogue number uses the larger font and is raised by half the height
                // difference to sit level with its label. For example, heights 18 and 11 give 3.5,
                // which rounds to 4.
                katbrRect.Y -= Convert.ToInt32((txtH3 - txtH2) / 2d);

                // For split declarations only the barcode, the shelf numbers and the catalogue
                // number are printed.
                if(!data.deljena) e.Graphics.DrawString("Kataloški br: ", font2, Brushes.Black, zeroREct);
                e.Graphics.DrawString(data.artikalno, font3, Brushes.Black, katbrRect);

                if(!data.deljena)
                {
                    topRuler += txtH2 + prored;

                    zeroREct.Y = topRuler;
                    zeroREct.Height = txtH1;
                    e.Graphics.DrawString("Primena: " + data.primena, font1, Brushes.Black, zeroREct);

                    topRuler += txtH1;

                    zeroREct.Y = topRuler;
                    // The manufacturer gets two line heights so a long name can wrap inside its
                    // rectangle.
                    zeroREct.Height = txtH1*2;
                    Rectangle proizvRect = zeroREct;
                    // The manufacturer value starts after the measured width of its label.
                    X = Convert.ToInt32(e.Graphics.MeasureString("Proizvođač: ", font1).Width);
                    proizvRect.X += X;
                    proizvRect.Width -= X;

                    e.Graphics.DrawString("Proizvođač: ", font1, Brushes.Black, zeroREct);
                    e.Graphics.DrawString(data.proizvodjac, font1, Brushes.Black, proizvRect);

                    topRuler += txtH1*2 + prored;

                    zeroREct.Y = topRuler;
                    zeroREct.Height = txtH1;

                    e.Graphics.DrawString("Zemlja porekla: " + data.zemlja, font1, Brushes.Black, zeroREct);

                    topRuler += txtH1 + prored;

                    zeroREct.Y = topRuler;
                    zeroREct.Height = txtH1;

                    e.Graphics.DrawString("Rok upotrebe neograničen.", font1, Brushes.Black, zeroREct);

                    topRuler += txtH1 + prored;

                    zeroREct.Y = topRuler;
                    zeroREct.Height = txtH1;

                    Rectangle uvBoldRect = zeroREct;
                    X = Convert.ToInt32(e.Graphics.MeasureString("Uvoznik: ", font1).Width);
                    uvBoldRect.X += X;
                    uvBoldRect.Width -= X;


                    e.Graphics.DrawString("Uvoznik: ", font1, Brushes.Black, zeroREct);

                    e.Graphics.DrawString("Example Trade Group", font1, Brushes.Black, uvBoldRect);

                    uvBoldRect.Y += txtH1;
                    // The second importer line starts 16 hundredths further left and is 18 wider
                    // than the first value line.
                    uvBoldRect.X -= 16;
                    uvBoldRect.Width += 18;

                    e.Graphics.DrawString("LTD, TOWNVILLE Sample Street 1", font1, Brushes.Black, uvBoldRect);
                }
                _currentPage++;
            }
            // A null entry still uses up a page, because this flag depends only on what remains in
            // the queue.
            e.HasMorePages = deklaracije.Count > 0;

            base.OnPrintPage(e);
        }

        private byte[] generisiBarkod(DeklaracijaData deklaracija)
        {
            SELVAROBasicUtils.BarCodeCreator bc = new SELVAROBasicUtils.BarCodeCreator(deklaracija.barkodstr);
            return bc.renderToRotatedBMP();
        }

        protected override void OnQueryPageSettings(QueryPageSettingsEventArgs e)
        {
            // Each page gets its own clone, so changes made during printing do not alter the
            // stored custom settings.
            e.PageSettings = (PageSettings)_pageSettings.Clone();
        }        

        private static int ToHoInch(int millimeters)
        {
            // Millimetres divided by 0.254 gives hundredths of an inch; for example, 7 mm is
            // 27.56, which rounds to 28.
            return (int)Math.Round(millimeters / 0.254);
        }

        private static int ToHoInch(double millimeters)
        {
            return (int)Math.Round(millimeters / 0.254);
        }

        bool disposing = false;
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if(!disposing)
            {
                disposing = true;

                if (deklaracije != null) deklaracije.Clear();
            }
        }

        void IPrinterDeklaracija.Print()
        {
            // The call is forwarded to PrintDocument.Print, which raises the print events that
            // drive the overrides above.
            this.Print();
        }
    }
}
