/*
 * Runs the three list reports on small row sets and reads each saved PDF as ASCII text, looking
 * for the "(text) Tj" runs that hold each rendered line. The lists that print must also add one
 * PostScript job to the CUPS queue Liste. The ListaZaPakovanjeStub tests put a language-specific
 * definition next to the assembly to check which definition the rows' majority language selects,
 * and that an empty list loads none.
 */
using GalriDex.Porudzbine;
using GalriDex.Prijem;
using SELVAROData;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Xunit;

namespace GalriDex.Tests
{
    public class ListeTests
    {
        /// <summary>
        /// Builds one row per language code with order 100+i, article FB-i, quantity 2 and masa
        /// left null, so ("sr","sr") gives orders 100 and 101.
        /// </summary>
        static List<SELVARO_VW_PorudzbineKomplet> porudzbine(params string[] jezici)
        {
            List<SELVARO_VW_PorudzbineKomplet> lista = new List<SELVARO_VW_PorudzbineKomplet>();
            for (int i = 0; i < jezici.Length; i++)
            {
                lista.Add(new SELVARO_VW_PorudzbineKomplet { porudzbina = 100 + i, artikalno = "FB-" + i, artikal = "Filter " + i, kolicina = 2, kodJezika = jezici[i] });
            }
            return lista;
        }

        static string pdf(string putanja)
        {
            string tekst = Encoding.ASCII.GetString(File.ReadAllBytes(putanja));
            Assert.StartsWith("%PDF-1.4", tekst);
            // Checking the end also shows that the file was truncated and not just overwritten at
            // its start.
            Assert.EndsWith("%%EOF\n", tekst);
            return tekst;
        }

        [Fact]
        public void ListaNedostajucih_SaveOnly_PisePdfPrekoPostojecegFajla()
        {
            string putanja = Path.GetTempFileName();
            // 100000 bytes of filler: if SaveOnly left any of them behind, the %%EOF check in pdf
            // would fail.
            File.WriteAllText(putanja, new string('x', 100000));
            using (ListaNedostajucihStub lista = new ListaNedostajucihStub())
            {
                lista.LoadReport(porudzbine("sr", "sr"), new DateTime(2026, 5, 4), true);
                lista.SaveOnly(putanja);
            }
            string tekst = pdf(putanja);
            Assert.Contains("(Lista nedostajucih artikala) Tj", tekst);
            // The operator line takes the OS user name, which Authorization.credentials holds
            // unless the program sets other credentials.
            Assert.Contains("(operater: " + Environment.UserName + ") Tj", tekst);
            Assert.Contains("(final: True) Tj", tekst);
            // Fields are joined by two spaces, and the null masa prints as an empty field, which
            // leaves four spaces between 2 and sr.
            Assert.Contains("(100  FB-0  Filter 0  2    sr) Tj", tekst);
            Assert.Contains("(101  FB-1  Filter 1  2    sr) Tj", tekst);
        }

        [Fact]
        public void ListaNeslaganja_PrintAndSave_PisePdfIStampa()
        {
            string putanja = Path.GetTempFileName();
            string[] pre = Stampaci.Poslovi("Liste");
            using (ListaNeslaganjaStub lista = new ListaNeslaganjaStub())
            {
                lista.LoadReport(new List<SELVARO_VW_PrijemiKomplet>
                {
                    new SELVARO_VW_PrijemiKomplet { prijem = 7, artikalno = "FB-1", artikal = "Filter", kolicina = 10, primljeno = 8 },
                    new SELVARO_VW_PrijemiKomplet { prijem = 7, artikalno = "FB-2", artikal = "Svecica", kolicina = 20, primljeno = 24 }
                });
                lista.PrintAndSave(putanja, "Liste");
            }
            string tekst = pdf(putanja);
            Assert.Contains("(Lista neslaganja prijema) Tj", tekst);
            Assert.Contains("(7  FB-1  Filter  10  8) Tj", tekst);
            Assert.Contains("(7  FB-2  Svecica  20  24) Tj", tekst);
            Assert.StartsWith("%!PS", Encoding.ASCII.GetString(Stampaci.NoviPosao("Liste", pre)));
        }

        [Fact]
        public void ListaZaPakovanje_JezikVecineIzFajlaPoredAsemblijaInaceOsnovna()
        {
            // The en file is a copy of the embedded definition with only the title changed, so the
            // title shows which definition was loaded. The file stays on disk after the test.
            string folder = Path.Combine(Path.GetDirectoryName(typeof(ListaZaPakovanjeStub).Assembly.Location), "Porudzbine");
            Directory.CreateDirectory(folder);
            string osnovna;
            using (StreamReader sr = new StreamReader(typeof(ListaZaPakovanjeStub).Assembly.GetManifestResourceStream("GalriDex.Porudzbine.ListaZaPakovanje.rdlc")))
            {
                osnovna = sr.ReadToEnd();
            }
            File.WriteAllText(Path.Combine(folder, "ListaZaPakovanje_en.rdlc"), osnovna.Replace("Lista za pakovanje", "Packing list"));

            string putanja = Path.GetTempFileName();
            string[] pre = Stampaci.Poslovi("Liste");
            using (ListaZaPakovanjeStub lista = new ListaZaPakovanjeStub())
            {
                // Two of three rows use en, so the en file is chosen.
                lista.LoadReport(porudzbine("de", "en", "en"));
                lista.PrintAndSave(putanja, "Liste");
            }
            string tekst = pdf(putanja);
            Assert.Contains("(Packing list) Tj", tekst);
            Assert.Contains("(stampajMase: True) Tj", tekst);
            Assert.Contains("(102  FB-2  Filter 2  2    en) Tj", tekst);
            Assert.StartsWith("%!PS", Encoding.ASCII.GetString(Stampaci.NoviPosao("Liste", pre)));

            using (ListaZaPakovanjeStub lista = new ListaZaPakovanjeStub())
            {
                // de now has the majority, but no de file exists, so the embedded definition and
                // its own title are used.
                lista.LoadReport(porudzbine("de", "de", "en"));
                lista.PrintAndSave(putanja, "Liste");
            }
            Assert.Contains("(Lista za pakovanje) Tj", pdf(putanja));
        }

        [Fact]
        public void ListaZaPakovanje_PraznaListaNemaDefiniciju()
        {
            using (ListaZaPakovanjeStub lista = new ListaZaPakovanjeStub())
            {
                // With no rows no definition is loaded, so rendering throws the
                // InvalidOperationException that LocalReport raises for a missing definition.
                lista.LoadReport(new List<SELVARO_VW_PorudzbineKomplet>());
                Assert.Throws<InvalidOperationException>(() => lista.PrintAndSave(Path.GetTempFileName(), "Liste"));
            }
        }
    }
}
