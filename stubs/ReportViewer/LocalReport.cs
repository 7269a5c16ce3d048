// Stand-in for ReportViewer's LocalReport (Microsoft.Reporting.WinForms), which no registry serves
// here: only what the list reports call. It renders, from its input alone, the report's title,
// each parameter as "name: value" and one line per item of the bound data set, as a small PDF or
// as one PNG image a page.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Xml.Linq;

namespace Microsoft.Reporting.WinForms
{
    public delegate Stream CreateStreamCallback(string name, string extension, Encoding encoding, string mimeType, bool willSeek);

    public class Warning
    {
    }

    public class ReportDataSource
    {
        public string Name { get; set; }
        public object Value { get; set; }
    }

    public class ReportParameter
    {
        public ReportParameter(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; set; }
        public string Value { get; set; }
    }

    public class LocalReport : IDisposable
    {
        private const int redovaPoStrani = 50;
        private XDocument definicija;
        private string resurs;
        private Dictionary<string, string> parametri = new Dictionary<string, string>();

        public List<ReportDataSource> DataSources { get; } = new List<ReportDataSource>();

        /// <summary>
        /// Loads the definition from the assembly that sets the name, as the real one does.
        /// </summary>
        public string ReportEmbeddedResource
        {
            get { return resurs; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                resurs = value;
                LoadReportDefinition(Assembly.GetCallingAssembly().GetManifestResourceStream(value));
            }
        }

        public void LoadReportDefinition(Stream definition)
        {
            definicija = XDocument.Load(definition);
        }

        public void SetParameters(IEnumerable<ReportParameter> parameters)
        {
            foreach (ReportParameter p in parameters)
            {
                if (!elementi("ReportParameter").Any(e => (string)e.Attribute("Name") == p.Name))
                {
                    throw new ArgumentException("The report parameter '" + p.Name + "' is not declared in the report definition.");
                }
                parametri[p.Name] = p.Value;
            }
        }

        public byte[] Render(string format)
        {
            // This stub accepts only PDF in this overload, while ReportViewer's LocalReport.Render
            // also renders other formats such as Excel, Word and Image.
            if (format != "PDF")
            {
                throw new NotSupportedException(format);
            }
            return uPdf(redovi());
        }

        public void Render(string format, string deviceInfo, CreateStreamCallback createStream, out Warning[] warnings)
        {
            if (format != "Image")
            {
                throw new NotSupportedException(format);
            }
            List<List<string>> strane = poStranama(redovi());
            for (int i = 0; i < strane.Count; i++)
            {
                Stream s = createStream("strana" + (i + 1), "png", null, "image/png", true);
                // The deviceInfo argument is ignored here, and every page is a fixed 827 by 1169
                // PNG of plain text lines; the real renderer follows the DeviceInfo settings and
                // the report layout.
                using (Bitmap bmp = new Bitmap(827, 1169))
                using (Graphics g = Graphics.FromImage(bmp))
                using (Font font = new Font(FontFamily.GenericSansSerif, 10))
                {
                    g.Clear(Color.White);
                    for (int r = 0; r < strane[i].Count; r++)
                    {
                        g.DrawString(strane[i][r], font, Brushes.Black, 50, 50 + r * 20);
                    }
                    bmp.Save(s, ImageFormat.Png);
                }
            }
            // Warnings are always empty in this stub, whereas the real renderer can report
            // rendering warnings.
            warnings = new Warning[0];
        }

        public void Dispose()
        {
            definicija = null;
        }

        private IEnumerable<XElement> elementi(string ime)
        {
            if (definicija == null)
            {
                throw new InvalidOperationException("The report definition has not been specified.");
            }
            return definicija.Descendants().Where(e => e.Name.LocalName == ime);
        }

        private static string vrednost(XElement e, string ime)
        {
            return e.Descendants().Where(d => d.Name.LocalName == ime).Select(d => d.Value).FirstOrDefault();
        }

        /// <summary>
        /// The title (the first textbox with plain text), the parameters, then the data set's
        /// fields of each item.
        /// </summary>
        private List<string> redovi()
        {
            List<string> redovi = new List<string>();
            redovi.Add(elementi("Textbox").Select(t => vrednost(t, "Value")).First(v => v != null && !v.StartsWith("=")));
            foreach (XElement p in elementi("ReportParameter"))
            {
                string ime = (string)p.Attribute("Name");
                string v;
                parametri.TryGetValue(ime, out v);
                redovi.Add(ime + ": " + v);
            }
            XElement dataSet = elementi("DataSet").First();
            string[] polja = dataSet.Descendants().Where(e => e.Name.LocalName == "DataField").Select(e => e.Value).ToArray();
            ReportDataSource izvor = DataSources.First(d => d.Name == (string)dataSet.Attribute("Name"));
            foreach (object stavka in (IEnumerable)izvor.Value)
            {
                redovi.Add(string.Join("  ", polja.Select(polje => Convert.ToString(stavka.GetType().GetProperty(polje).GetValue(stavka)))));
            }
            return redovi;
        }

        private static List<List<string>> poStranama(List<string> redovi)
        {
            List<List<string>> strane = new List<List<string>>();
            for (int i = 0; i < redovi.Count; i += redovaPoStrani)
            {
                strane.Add(redovi.Skip(i).Take(redovaPoStrani).ToList());
            }
            return strane;
        }

        /// <summary>
        /// An uncompressed PDF in Helvetica, its text in Windows-1252 ('?' for what that lacks).
        /// </summary>
        private static byte[] uPdf(List<string> redovi)
        {
            Encoding enc = Encoding.GetEncoding(1252, new EncoderReplacementFallback("?"), new DecoderReplacementFallback("?"));
            List<List<string>> strane = poStranama(redovi);
            List<string> objekti = new List<string>();
            objekti.Add("<< /Type /Catalog /Pages 2 0 R >>");
            objekti.Add("<< /Type /Pages /Kids [" + string.Join(" ", strane.Select((s, i) => (4 + 2 * i) + " 0 R")) + "] /Count " + strane.Count + " >>");
            objekti.Add("<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>");
            foreach (List<string> strana in strane)
            {
                string sadrzaj = "BT /F1 10 Tf 14 TL 50 800 Td\n" + string.Concat(strana.Select(r => "(" + r.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)") + ") Tj T*\n")) + "ET";
                objekti.Add("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 3 0 R >> >> /Contents " + (objekti.Count + 2) + " 0 R >>");
                objekti.Add("<< /Length " + enc.GetByteCount(sadrzaj) + " >>\nstream\n" + sadrzaj + "\nendstream");
            }
            using (MemoryStream ms = new MemoryStream())
            {
                List<long> pozicije = new List<long>();
                Action<string> pisi = s => { byte[] b = enc.GetBytes(s); ms.Write(b, 0, b.Length); };
                pisi("%PDF-1.4\n");
                for (int i = 0; i < objekti.Count; i++)
                {
                    pozicije.Add(ms.Position);
                    pisi((i + 1) + " 0 obj\n" + objekti[i] + "\nendobj\n");
                }
                long xref = ms.Position;
                pisi("xref\n0 " + (objekti.Count + 1) + "\n0000000000 65535 f \n" + string.Concat(pozicije.Select(p => p.ToString("D10") + " 00000 n \n")));
                pisi("trailer\n<< /Size " + (objekti.Count + 1) + " /Root 1 0 R >>\nstartxref\n" + xref + "\n%%EOF\n");
                return ms.ToArray();
            }
        }
    }
}
