/*
 * Draws declaration labels of 50 by 40 mm on a PrintDocument, one label per printed page.
 * UcitajDeklaraciju queues a declaration once per requested copy and renders its barcode image
 * when only the text is present. During Print, OnQueryPageSettings hands each page a copy of the
 * custom paper settings, and OnPrintPage dequeues one entry and lays out its text top to bottom,
 * followed by the barcode image. The job keeps printing pages while entries remain in the queue.
 * Members of IPrinterDeklaracija are implemented explicitly and forward to the base PrintDocument.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using SELVAROData.SELVAROArtikli;
using SELVAROData;

namespace GalriDex.Prijem {
    public class PrinterDeklaracijaPELTAVIO : PrintDocument, IPrinterDeklaracija {
        /// <summary>
        /// Size of the drawn barcode image: 44 mm is 173 and 7 mm is 28 hundredths of an inch.
        /// </summary>
        private static Int32 BCw = ToHoInch(44);
        private static Int32 BCh = ToHoInch(7);

        /// <summary>
        /// 1 mm rounds to 4 hundredths of an inch; it is added to both X and Y, and topOffset adds
        /// another 4 to Y.
        /// </summary>
        private static Int32 topLeftOffset = ToHoInch(1);
        private static Int32 topOffset = ToHoInch(1);
        /// <summary>
        /// Both line gaps are zero, so each line starts directly below the height of the one above.
        /// </summary>
        private static Int32 prored = ToHoInch(0);
        private static Int32 manjiprored = ToHoInch(0);

        /// <summary>
        /// Fonts are static and shared by every instance.
        /// </summary>
        static Font font_a6 = new Font("Arial", 6),
            font_a7 = new Font("Arial", 7),
            font_a7b = new Font("Arial", 7, FontStyle.Bold),
            font_a7n = new Font("Arial Narrow", 7);

        /// <summary>
        /// 50 mm becomes 197 and 40 mm becomes 157 hundredths of an inch, the units PaperSize
        /// expects.
        /// </summary>
        private static Size defaultPageSize = new Size(ToHoInch(50), ToHoInch(40));
        private static Margins defaultMargins = new Margins(ToHoInch(0), ToHoInch(0), ToHoInch(0), ToHoInch(0));
        private PageSettings _pageSettings;
        /// <summary>
        /// Counts pages drawn in the current job and is reset in OnBeginPrint.
        /// </summary>
        private Int16 _currentPage = 0;
        /// <summary>
        /// Each entry is one page; one declaration appears as many times as it has copies.
        /// </summary>
        private Queue<DeklaracijaData> deklaracije = null;
        private bool disposing = false;

        public PrinterDeklaracijaPELTAVIO() {
            deklaracije = new Queue<DeklaracijaData>();
            _pageSettings = new PageSettings();
            _pageSettings.PaperSize = new PaperSize(PaperKind.Custom.ToString(), defaultPageSize.Width, defaultPageSize.Height);
            _pageSettings.Margins = defaultMargins;
            // StandardPrintController prints without showing a status dialog.
            this.PrintController = new StandardPrintController();
        }

        public void UcitajDeklaraciju(DeklaracijaData dekl) {
            // A barcode image is generated only when no image bytes exist and a barcode string is
            // available; without either, no image is drawn.
            if (dekl.barkod == null && dekl.barkodstr != null) {
                dekl.barkod = generisiBarkod(dekl);
            }
            // A copy count of zero or less queues nothing. At least one entry must be queued
            // before Print, because Dequeue on an empty queue throws.
            for (int i = 0; i < dekl.brojKopija; i++) {
                deklaracije.Enqueue(dekl);
            }
        }

        protected override void OnBeginPrint(PrintEventArgs e) {
            base.OnBeginPrint(e);
            _currentPage = 0;
        }

        protected override void OnEndPrint(PrintEventArgs e) {
            base.OnEndPrint(e);
        }

        /// <summary>
        /// Consumes exactly one queued entry per page, so a declaration with 3 copies yields 3
        /// identical pages.
        /// </summary>
        protected override void OnPrintPage(PrintPageEventArgs e) {
            DeklaracijaData poDeklaraciji = deklaracije.Dequeue();
            if (poDeklaraciji != null) {
                Rectangle strana = new Rectangle(e.PageBounds.Left, e.PageBounds.Top, e.PageBounds.Width, e.PageBounds.Height);
                // With zero margins and a page origin at 0, X starts at 4 and Y at 8 hundredths of
                // an inch.
                int startX = strana.Left + e.PageSettings.Margins.Left + topLeftOffset,
                    startY = strana.Top + e.PageSettings.Margins.Top + topLeftOffset + topOffset;

                Font font = PrinterDeklaracijaPELTAVIO.font_a7n;
                RectangleF okvir;
                String s = "OPIS ARTIKLA: ";
                SizeF velDim = e.Graphics.MeasureString(s, font);
                // Clears the page to white before anything is drawn.
                e.Graphics.Clear(Color.White);
                okvir = new RectangleF(startX, startY, velDim.Width, velDim.Height);
                e.Graphics.DrawString(s, font, Brushes.Black, okvir);
                font = PrinterDeklaracijaPELTAVIO.font_a7b;
                s = poDeklaraciji.artikal;
                SizeF velPod = e.Graphics.MeasureString(s, font);
                // When the article name does not fit on the label's line, its box is given two
                // lines of height so DrawString can wrap it, and Y moves down by two label
                // heights.
                if (startX + velDim.Width + velPod.Width > strana.Width) {
                    okvir = new RectangleF(startX + velDim.Width, startY, strana.Width - velDim.Width, velDim.Height * 2);
                    e.Graphics.DrawString(s, font, Brushes.Black, okvir);
                    startY = startY + ((Int32)velDim.Height) * 2 + prored;
                } else {
                    okvir = new RectangleF(startX + velDim.Width, startY, strana.Width - velDim.Width, velDim.Height);
                    e.Graphics.DrawString(s, font, Brushes.Black, okvir);
                    startY = startY + ((Int32)velDim.Height) + prored;
                }
                font = PrinterDeklaracijaPELTAVIO.font_a7n;
                s = "Proizvođačev br.: ";
                velDim = e.Graphics.MeasureString(s, font);
                okvir = new RectangleF(startX, startY, velDim.Width, velDim.Height);
                e.Graphics.DrawString(s, font, Brushes.Black, okvir);
                s = poDeklaraciji.artikalno;
                font = PrinterDeklaracijaPELTAVIO.font_a7b;
                // Drawn at a point rather than in a box, so a long number is neither wrapped nor
                // clipped.
                e.Graphics.DrawString(s, font, Brushes.Black, startX + velDim.Width, startY);
                startY = startY + ((Int32)velDim.Height) + prored;
                // Fixed origin, manufacturer, importer and location lines follow in the 6 pt font,
                // each placed below the previous one.
                font = PrinterDeklaracijaPELTAVIO.font_a6;
                s = "Zemlja porijekla: Nemačka";
                velDim = e.Graphics.MeasureString(s, font);
                okvir = new RectangleF(startX, startY, velDim.Width, velDim.Height);
                e.Graphics.DrawString(s, font, Brushes.Black, okvir);
                startY = startY + ((Int32)velDim.Height) + manjiprored;
                s = "Proizvođač: FEBI BILSTEIN";
                velDim = e.Graphics.MeasureString(s, font);
                okvir = new RectangleF(startX, startY, velDim.Width, velDim.Height);
                e.Graphics.DrawString(s, font, Brushes.Black, okvir);
                startY = startY + ((Int32)velDim.Height) + manjiprored;
                s = "Adresa: Wilhelmstr. 47, 58256 Ennepetal";
                velDim = e.Graphics.MeasureString(s, font);
                okvir = new RectangleF(startX, startY, velDim.Width, velDim.Height);
                e.Graphics.DrawString(s, font, Brushes.Black, okvir);
                startY = startY + ((Int32)velDim.Height) + manjiprored;
                s = "Br. telefona: +381 11 555-0100";
                velDim = e.Graphics.MeasureString(s, font);
                okvir = new RectangleF(startX, startY, velDim.Width, velDim.Height);
                e.Graphics.DrawString(s, font, Brushes.Black, okvir);
                startY = startY + ((Int32)velDim.Height) + manjiprored;
                s = "Uvoznik: Auto Talrario d.o.o.";
                velDim = e.Graphics.MeasureString(s, font);
                okvir = new RectangleF(startX, startY, velDim.Width, velDim.Height);
                e.Graphics.DrawString(s, font, Brushes.Black, okvir);
                startY = startY + ((Int32)velDim.Height) + manjiprored;
                s = "Adresa: Glavna br.1";
                velDim = e.Graphics.MeasureString(s, font);
                okvir = new RectangleF(startX, startY, velDim.Width, velDim.Height);
                e.Graphics.DrawString(s, font, Brushes.Black, okvir);
                startY = startY + ((Int32)velDim.Height) + manjiprored;
                s = "Lokacija: Banja Luka";
                velDim = e.Graphics.MeasureString(s, font);
                okvir = new RectangleF(startX, startY, velDim.Width, velDim.Height);
                e.Graphics.DrawString(s, font, Brushes.Black, okvir);
                startY = startY + ((Int32)velDim.Height) + prored;
                font = PrinterDeklaracijaPELTAVIO.font_a7;
                s = "Barkod:";
                velDim = e.Graphics.MeasureString(s, font);
                okvir = new RectangleF(startX, startY, velDim.Width, velDim.Height);
                e.Graphics.DrawString(s, font, Brushes.Black, okvir);
                font = PrinterDeklaracijaPELTAVIO.font_a7b;
                s = poDeklaraciji.barkodstr;
                // The barcode text sits to the right of its label, and the image goes on the next
                // line.
                e.Graphics.DrawString(s, font, Brushes.Black, startX + velDim.Width, startY);
                startY = startY + ((Int32)velDim.Height) + manjiprored;
                // The stored bytes are decoded as a bitmap and scaled into the fixed barcode box.
                // Both stream and bitmap are released after each page.
                if (poDeklaraciji.barkod != null) {
                    using (MemoryStream ms = new MemoryStream(poDeklaraciji.barkod)) {
                        using (Bitmap bmp = new Bitmap(ms)) {
                            e.Graphics.DrawImage(bmp, new Rectangle(startX, startY, BCw, BCh));
                        }
                    }
                }
                _currentPage++;
            }
            // Printing continues while entries remain in the queue; this is checked even when the
            // dequeued entry was null.
            e.HasMorePages = deklaracije.Count > 0;
            base.OnPrintPage(e);
        }

        private byte[] generisiBarkod(DeklaracijaData deklaracija) {
            SELVAROBasicUtils.BarCodeCreator barcode = new SELVAROBasicUtils.BarCodeCreator(deklaracija.barkodstr);
            return barcode.renderToBMP();
        }

        /// <summary>
        /// Each page receives a clone, so changes made while printing do not alter the stored
        /// custom paper settings.
        /// </summary>
        protected override void OnQueryPageSettings(QueryPageSettingsEventArgs e) {
            e.PageSettings = (PageSettings)this._pageSettings.Clone();
        }

        /// <summary>
        /// Hundredths of an inch are millimetres divided by 0.254, rounded; for example, 50 / 0.254
        /// = 196.85, which rounds to 197.
        /// </summary>
        private static Int32 ToHoInch(Int32 millimeters) {
            return (Int32)Math.Round(millimeters / 0.254);
        }

        private static Int32 ToHoInch(Double millimeters) {
            return (Int32)Math.Round(millimeters / 0.254);
        }

        #region "IPrinterDeklaracija Methods"

        /// <summary>
        /// Starts a normal PrintDocument job, which raises OnBeginPrint, then OnPrintPage for each
        /// page.
        /// </summary>
        void IPrinterDeklaracija.Print() => base.Print();

        PageSettings IPrinterDeklaracija.DefaultPageSettings {
            get
            {
                return base.DefaultPageSettings;
            }
            set
            {
                base.DefaultPageSettings = value;
            }
        }

        string IPrinterDeklaracija.DocumentName {
            get
            {
                return base.DocumentName;
            }
            set
            {
                base.DocumentName = value;
            }
        }

        bool IPrinterDeklaracija.OriginAtMargins {
            get
            {
                return base.OriginAtMargins;
            }
            set
            {
                base.OriginAtMargins = value;
            }
        }

        PrintController IPrinterDeklaracija.PrintController {
            get
            {
                return base.PrintController;
            }
            set
            {
                base.PrintController = value;
            }
        }

        PrinterSettings IPrinterDeklaracija.PrinterSettings {
            get
            {
                return base.PrinterSettings;
            }
            set
            {
                base.PrinterSettings = value;
            }
        }

        event PrintEventHandler IPrinterDeklaracija.BeginPrint {
            add {
                base.BeginPrint += value;
            }
            remove {
                base.BeginPrint -= value;
            }
        }

        event PrintEventHandler IPrinterDeklaracija.EndPrint {
            add {
                base.EndPrint += value;
            }
            remove {
                base.EndPrint -= value;
            }
        }

        event PrintPageEventHandler IPrinterDeklaracija.PrintPage {
            add {
                base.PrintPage += value;
            }
            remove {
                base.PrintPage -= value;
            }
        }

        event QueryPageSettingsEventHandler IPrinterDeklaracija.QueryPageSettings {
            add {
                base.QueryPageSettings += value;
            }
            remove {
                base.QueryPageSettings -= value;
            }
        }

        #endregion

        /// <summary>
        /// Base disposal runs first. Inside this method, disposing refers to the parameter, so the
        /// queue is cleared only when the argument is false.
        /// </summary>
        protected override void Dispose(bool disposing) {
            base.Dispose(disposing);
            if (!disposing) {
                disposing = true;
                if (deklaracije != null) deklaracije.Clear();
            }
        }
    }
}
