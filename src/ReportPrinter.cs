/*
 * Prints a LocalReport through the PrintDocument cycle or writes it as PDF. Printing renders every
 * page once, at begin-print, into MemoryStreams handed out by the kreirajStranu callback.
 * OnPrintPage then draws them in order, and the streams are freed at the next begin-print and on
 * Dispose.
 */
using Microsoft.Reporting.WinForms;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Text;

namespace GalriDex
{
    /// <summary>
    /// Prints a LocalReport page by page and saves it as PDF.
    /// </summary>
    public class ReportPrinter : PrintDocument
    {
        private LocalReport report;
        private List<Stream> strane = new List<Stream>();
        private int trenutnaStrana = 0;

        public ReportPrinter(LocalReport report)
        {
            this.report = report;
            this.PrintController = new StandardPrintController();
        }

        public void OutputToPDF(string path)
        {
            File.WriteAllBytes(path, report.Render("PDF"));
        }

        protected override void OnBeginPrint(PrintEventArgs e)
        {
            base.OnBeginPrint(e);
            // Drops the pages of an earlier Print on this object, so a reprint starts from a fresh
            // set and index 0.
            oslobodiStrane();
            Warning[] warnings;
            // The report's pages are rendered as images once, when printing begins.
            report.Render("Image", "<DeviceInfo><OutputFormat>PNG</OutputFormat></DeviceInfo>", kreirajStranu, out warnings);
            trenutnaStrana = 0;
        }

        private Stream kreirajStranu(string name, string extension, Encoding encoding, string mimeType, bool willSeek)
        {
            Stream s = new MemoryStream();
            strane.Add(s);
            return s;
        }

        protected override void OnPrintPage(PrintPageEventArgs e)
        {
            // With three pages the index reaches 3 after the last one and HasMorePages turns
            // false; with no rendered pages this indexing throws ArgumentOutOfRangeException.
            Stream strana = strane[trenutnaStrana++];
            // The page was just written into this stream, so it is rewound before the image is
            // read from it.
            strana.Position = 0;
            using (Image slika = Image.FromStream(strana))
            {
                e.Graphics.DrawImage(slika, e.PageBounds);
            }
            e.HasMorePages = trenutnaStrana < strane.Count;
            base.OnPrintPage(e);
        }

        private void oslobodiStrane()
        {
            foreach (Stream s in strane)
            {
                s.Dispose();
            }
            strane.Clear();
        }

        protected override void Dispose(bool disposing)
        {
            oslobodiStrane();
            base.Dispose(disposing);
        }
    }
}
