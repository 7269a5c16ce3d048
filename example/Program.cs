/*
 * Runs three list reports and the article declaration once each, against the printers and folder
 * given on the command line and with fixed sample rows. ListaNedostajucihStub only saves its PDF.
 * ListaZaPakovanjeStub and ListaNeslaganjaStub also print to the list printer, and each writes its
 * own PDF in the folder. The declaration goes to the label printer for tipID 0 and 1, then once
 * more after the static Preferences.lblSBPLPrinting is switched on, so that switch must follow the
 * first two prints.
 */
using GalriDex.Porudzbine;
using GalriDex.Prijem;
using SELVAROData;
using SELVAROData.SELVAROArtikli;
using System;
using System.Collections.Generic;
using System.IO;

namespace GalriDex.Primer
{
    /// <summary>
    /// Runs each job once: Example.exe <label printer> <list printer> <output folder>.
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            // With fewer than three arguments these indexes throw IndexOutOfRangeException before
            // anything is printed.
            string etikete = args[0];
            string liste = args[1];
            string folder = args[2];

            // Order 101 has two items and order 102 has one with another language code, so the
            // lists get rows from more than one order and language.
            List<SELVARO_VW_PorudzbineKomplet> porudzbine = new List<SELVARO_VW_PorudzbineKomplet>
            {
                new SELVARO_VW_PorudzbineKomplet { porudzbina = 101, artikalno = "FB-08393", artikal = "Filter ulja", kolicina = 2, masa = 0.4m, kodJezika = "sr" },
                new SELVARO_VW_PorudzbineKomplet { porudzbina = 101, artikalno = "FB-11474", artikal = "Pločice kočnica", kolicina = 1, masa = 1.2m, kodJezika = "sr" },
                new SELVARO_VW_PorudzbineKomplet { porudzbina = 102, artikalno = "FB-26865", artikal = "Svećica", kolicina = 4, masa = 0.1m, kodJezika = "de" }
            };
            List<SELVARO_VW_PrijemiKomplet> prijemi = new List<SELVARO_VW_PrijemiKomplet>
            {
                new SELVARO_VW_PrijemiKomplet { prijem = 7, artikalno = "FB-08393", artikal = "Filter ulja", kolicina = 10, primljeno = 8 },
                new SELVARO_VW_PrijemiKomplet { prijem = 7, artikalno = "FB-26865", artikal = "Svećica", kolicina = 20, primljeno = 24 }
            };

            using (ListaNedostajucihStub lista = new ListaNedostajucihStub())
            {
                lista.LoadReport(porudzbine);
                lista.SaveOnly(Path.Combine(folder, "ListaNedostajucih.pdf"));
            }
            using (ListaZaPakovanjeStub lista = new ListaZaPakovanjeStub())
            {
                lista.LoadReport(porudzbine);
                lista.PrintAndSave(Path.Combine(folder, "ListaZaPakovanje.pdf"), liste);
            }
            using (ListaNeslaganjaStub lista = new ListaNeslaganjaStub())
            {
                lista.LoadReport(prijemi);
                lista.PrintAndSave(Path.Combine(folder, "ListaNeslaganja.pdf"), liste);
            }

            // Each tipID gets its own DeklaracijaStub, which is disposed before the next print.
            foreach (int tipID in new[] { 0, 1 })
            {
                using (DeklaracijaStub stub = new DeklaracijaStub())
                {
                    stub.Print(deklaracija(tipID), "Deklaracija", etikete);
                }
            }
            // The flag is static and is never reset here, so it holds for the rest of the process.
            Preferences.lblSBPLPrinting = true;
            using (DeklaracijaStub stub = new DeklaracijaStub())
            {
                stub.Print(deklaracija(0), "Deklaracija SBPL", etikete);
            }
            Console.WriteLine("PDF u " + Path.GetFullPath(folder) + ", poslovi stampe u /tmp/printers/");
        }

        static DeklaracijaData deklaracija(int tipID)
        {
            return new DeklaracijaData
            {
                tipID = tipID, brojKopija = 2, barkodstr = "4027816083931", artikal = "Filter ulja", artikalno = "FB-08393",
                brojPolice = "A-12", brojPolice2 = "B-03", primena = "Putnička vozila", proizvodjac = "Ferdinand Bilstein GmbH und Co. KG", zemlja = "Nemačka"
            };
        }
    }
}
