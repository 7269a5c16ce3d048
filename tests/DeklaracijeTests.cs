/*
 * Prints DeklaracijaData through DeklaracijaStub to the CUPS queue Etikete and checks the job file
 * that appears under /tmp/printers, along with the fields the print fills in. By default the job
 * must be PostScript with two pages. With the static Preferences.lblSBPLPrinting on it must be a
 * string of ESC-led commands, and with LblSpoolRegulation on the print must wait while the queue
 * holds jobs. Each test clears the static flags it sets in finally, because they outlive the test.
 */
using GalriDex.Prijem;
using SELVAROData;
using SELVAROData.SELVAROArtikli;
using System;
using System.Diagnostics;
using System.Text;
using Xunit;

namespace GalriDex.Tests
{
    public class DeklaracijeTests
    {
        /// <summary>
        /// ASCII 27, the escape character that comes before each command the SBPL assertions look
        /// for.
        /// </summary>
        const char ESC = (char)27;

        static DeklaracijaData deklaracija(int tipID, string barkodstr)
        {
            return new DeklaracijaData
            {
                tipID = tipID, brojKopija = 2, barkodstr = barkodstr, artikal = "Pločice kočnica", artikalno = "FB-1647",
                brojPolice = "A-12", brojPolice2 = "B-03", primena = "Putnička vozila", proizvodjac = "Ferdinand Bilstein GmbH und Co. KG", zemlja = "Nemačka"
            };
        }

        /// <summary>
        /// The listing taken before printing lets NoviPosao return only the job this print added;
        /// non-ASCII bytes decode as '?'.
        /// </summary>
        static string stampaj(DeklaracijaData dd)
        {
            string[] pre = Stampaci.Poslovi("Etikete");
            using (DeklaracijaStub stub = new DeklaracijaStub())
            {
                stub.Print(dd, "Deklaracija", "Etikete");
            }
            Assert.True(dd.odstampana);
            return Encoding.ASCII.GetString(Stampaci.NoviPosao("Etikete", pre));
        }

        [Fact]
        public void Deklaracija_StampaDveStraneSaBarkodom()
        {
            DeklaracijaData dd = deklaracija(0, "4027816083931");
            string posao = stampaj(dd);
            Assert.StartsWith("%!PS", posao);
            Assert.Contains("%%Pages: 2", posao);
            Assert.NotNull(dd.barkod);
        }

        [Fact]
        public void DeklaracijaPELTAVIO_StampaISaIBezBarkoda()
        {
            Assert.Contains("%%Pages: 2", stampaj(deklaracija(1, "4027816083931")));
            // Without a barcode string, type 1 still gives two pages, and barkod stays null.
            DeklaracijaData bez = deklaracija(1, null);
            Assert.Contains("%%Pages: 2", stampaj(bez));
            Assert.Null(bez.barkod);
        }

        [Fact]
        public void SBPL_SaljeKomandeTransliteriraneSaPodeljenimProizvodjacem()
        {
            Preferences.lblSBPLPrinting = true;
            try
            {
                string posao = stampaj(deklaracija(0, "4027816083931"));
                Assert.StartsWith(ESC + "A" + ESC + "EX0", posao);
                Assert.Contains(ESC + "B3030504027816083931", posao);
                // Putnička arrives as Putnicka, because the SBPL text is sent without diacritics.
                Assert.Contains(ESC + "XSPutnicka vozila", posao);
                // The manufacturer is split into two lines: Ferdinand Bilstein GmbH at V0171 and
                // und Co. KG at V0196.
                Assert.Contains(ESC + "V0171" + ESC + "L0101" + ESC + "SFerdinand Bilstein GmbH" + ESC, posao);
                Assert.Contains(ESC + "V0196" + ESC + "L0101" + ESC + "Sund Co. KG" + ESC, posao);
                Assert.EndsWith(ESC + "Q2" + ESC + "Z", posao);
            }
            finally
            {
                Preferences.lblSBPLPrinting = false;
            }
        }

        [Fact]
        public void SBPL_NulaKopijaBezDrugePoliceDeljenaBezNatpisa()
        {
            Preferences.lblSBPLPrinting = true;
            try
            {
                // A null barcode, no second shelf and deljena set must drop the ESC B command, the
                // V0087 line and both captions, while A-12 and the article number are still sent.
                // A brojKopija of 0 still ends with Q1.
                DeklaracijaData dd = deklaracija(0, null);
                dd.brojKopija = 0;
                dd.brojPolice2 = null;
                dd.deljena = true;
                string posao = stampaj(dd);
                Assert.DoesNotContain(ESC + "B", posao);
                Assert.DoesNotContain("V0087", posao);
                Assert.DoesNotContain("Kataloski br:", posao);
                Assert.DoesNotContain("Primena:", posao);
                Assert.Contains(ESC + "XSA-12", posao);
                Assert.Contains(ESC + "MFB-1647", posao);
                Assert.EndsWith(ESC + "Q1" + ESC + "Z", posao);
            }
            finally
            {
                Preferences.lblSBPLPrinting = false;
            }
        }

        [Fact]
        public void RegulacijaSpoola_CekaDokRedDrziPoslove()
        {
            string[] pre = Stampaci.Poslovi("Etikete");
            // cupsdisable stops the queue, so the raw job sent next stays in it and the spool
            // regulation sees a waiting job.
            Stampaci.Komanda("cupsdisable", "Etikete");
            Preferences.LblSpoolRegulation = true;
            Preferences.lblSBPLPrinting = true;
            try
            {
                Assert.True(BasicUtils.RawPrinterHelper.SendStringToPrinter("Etikete", "na cekanju"));
                Stopwatch sw = Stopwatch.StartNew();
                using (DeklaracijaStub stub = new DeklaracijaStub())
                {
                    stub.Print(deklaracija(0, null), "Deklaracija", "Etikete");
                }
                // The print must wait while that job stays queued, and still return within 9 to 20
                // seconds while the queue is disabled.
                Assert.InRange(sw.Elapsed.TotalSeconds, 9, 20);
            }
            finally
            {
                Preferences.LblSpoolRegulation = false;
                Preferences.lblSBPLPrinting = false;
                Stampaci.Komanda("cupsenable", "Etikete");
            }
            // After cupsenable, this polls up to 100 times at 100 ms until both jobs are written;
            // with 5 files before, 7 are expected.
            for (int i = 0; i < 100 && Stampaci.Poslovi("Etikete").Length < pre.Length + 2; i++)
            {
                System.Threading.Thread.Sleep(100);
            }
            Assert.Equal(pre.Length + 2, Stampaci.Poslovi("Etikete").Length);
        }
    }
}
