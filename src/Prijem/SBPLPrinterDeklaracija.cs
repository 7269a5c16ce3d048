/*
 * Builds a label in an escape-code printer language and sends it as raw text to a named printer.
 * PrintDeclaration joins the initialization sequence from initStampe with the label body from
 * composeDeklaracija and passes the result to RawPrinterHelper. The label body places each field
 * at fixed horizontal and vertical positions. Text from the declaration is transliterated to ASCII
 * first, and the manufacturer name is split into two lines of about 24 characters through two
 * instance fields. The number of copies is requested with one command at the end of the label, so
 * the printer repeats it without the string being sent again.
 */
using System;
using SELVAROData.SELVAROArtikli;
using BinaryAnalysis.UnidecodeSharp;
using BasicUtils;


namespace GalriDex.Prijem
{
    public class SBPLPrinterDeklaracija : IDisposable
    {
        // Esc A1 X Y X Y abcdef d  Font class & ID (up to 7 chars) User defined Text

        private const string font1 = "XS";
        private const string font1b = "XU";
        private const string font2 = "S";
        private const string font3 = "M";

        private const string font1_exp = "L0101";
        private const string font1b_exp = "L0101";
        private const string font2_exp = "L0101";
        private const string font2b_exp = "L0101";

        private const string H_brpolice = "Broj police:";
        private const string H_katbr = "Kataloski br:";
        private const string H_primena = "Primena:";
        private const string H_proizv = "Proizvodjac:";
        private const string H_zemlja = "Zemlja porekla:";
        private const string C_RokUpo = "Rok upotrebe neogranicen";
        private const string H_uvoznik = "Uvoznik:";
        private const string uvoznik1 = "Example Trade Group Ltd";
        private const string uvoznik2 = "TOWNVILLE Sample Street 1";

        const double DPI = 203.0;

        public string DocumentName { get; set; }

        /// <summary>
        /// Every command begins with the ASCII escape character, code 27.
        /// </summary>
        char ESC = (char)27;
        private int printSpeed = 4;
        /// <summary>
        /// The label size in inches: 1.576 in is 40 mm, and 1.97 in is 50 mm.
        /// </summary>
        private double labelH = 1.576; //inches 40mm
        private double labelV = 1.97; //inches 50mm

        //Promenljive za podatke:
        private string proizvodjac1 = null;
        private string proizvodjac2 = null;        

        public SBPLPrinterDeklaracija()
        {

        }

        /// <summary>
        /// Returns the printer initialization string
        /// </summary>
        /// <returns></returns>
        public string initStampe()
        {
            string initString = "";
            initString += ESC + "A";
            initString += ESC + "EX0";
            initString += ESC + "AR";
            initString += ESC + "A3V+0001H+0001";
            // The print speed is appended as a bare number, so the default of 4 sends CS4.
            initString += ESC + "CS" + printSpeed;
            initString += ESC + "#E3B";
            initString += ESC + "A103200400";
            initString += ESC + "PM0"; //0 or 1
            initString += ESC + "PO3+00"; //label sensor 3 or 5
            initString += ESC + "YE0"; //printhead setting
            initString += ESC + "IG1"; //gap sensing mode
            initString += ESC + "PH0";
            initString += ESC + "Z";
            return initString;
        }

        public void PrintDeclaration(DeklaracijaData deklaracija, string printername)
        {
            string initString = initStampe();
            initString += composeDeklaracija(deklaracija);
            // If the declaration is null, the body is null and concatenation adds nothing, so only
            // the initialization sequence is sent.
            RawPrinterHelper.SendStringToPrinter(printername, initString);
        }

        private string composeDeklaracija(DeklaracijaData dd)
        {
            string retStr = null;

            if (dd != null)
            {
                // The split results go to the instance fields, overwriting the previous label's
                // manufacturer lines on each call.
                SplitNaDva(skiniNasaSL(dd.proizvodjac), 24, ref proizvodjac1, ref proizvodjac2);

                skiniNasaSL(dd.proizvodjac);

                retStr += ESC + "A";
                retStr += ESC + "PS";
                // The barcode block is written only when barcode text exists, and the setting
                // after it is sent either way, so the text fields are not affected.
                if (dd.barkodstr != null)
                {
                    retStr += ESC + "%" + "1";
                    retStr += ESC + "H0020" + ESC + "V0310";
                    retStr += ESC + "B" + "303050" + dd.barkodstr;
                }
                retStr += ESC + "%" + "0";

                //Podaci o deklaraciji:
                //1. tacka:
                retStr += ESC + "H0081" + ESC + "V0054" + ESC + "L0202" + ESC + font1 + dd.brojPolice;
                // The second shelf number line is left out when there is no second shelf value.
                if (dd.brojPolice2 != null)
                {
                    retStr += ESC + "H0081" + ESC + "V0087" + ESC + "L0202" + ESC + font1 + dd.brojPolice2;
                }
                retStr += ESC + "H0198" + ESC + "V0123" + ESC + "L0101" + ESC + font3 + skiniNasaSL(dd.artikalno);
                // Split declarations get only the barcode, the shelf numbers and the catalogue
                // number; the remaining fields are added only for whole ones.
                if (!dd.deljena)
                {
                    retStr += ESC + "H0081" + ESC + "V0014" + ESC + "L0102" + ESC + font1 + skiniNasaSL(dd.artikal);                    
                    //2. Tacka:
                    retStr += ESC + "H0081" + ESC + "V0123" + ESC + "L0101" + ESC + font1 + H_katbr;
                    //3. Tacka:
                    retStr += ESC + "H0081" + ESC + "V0147" + ESC + "L0101" + ESC + font1 + H_primena;
                    retStr += ESC + "H0164" + ESC + "V0147" + ESC + "L0101" + ESC + font1 + skiniNasaSL(dd.primena);
                    //4. Tacka:
                    retStr += ESC + "H0081" + ESC + "V0171" + ESC + "L0101" + ESC + font1 + H_proizv;
                    retStr += ESC + "H0190" + ESC + "V0171" + ESC + "L0101" + ESC + font2 + proizvodjac1;
                    // The second manufacturer line goes one row lower, and only when the split
                    // left a remainder.
                    if (proizvodjac2 != null)
                    {
                        retStr += ESC + "H0190" + ESC + "V0196" + ESC + "L0101" + ESC + font2 + proizvodjac2;
                    }
                    //5. Tacka:
                    retStr += ESC + "H0081" + ESC + "V0220" + ESC + "L0101" + ESC + font1 + H_zemlja;
                    retStr += ESC + "H0220" + ESC + "V0220" + ESC + "L0101" + ESC + font1 + skiniNasaSL(dd.zemlja);
                    //6. Tacka:
                    retStr += ESC + "H0081" + ESC + "V0245" + ESC + "L0101" + ESC + font1 + C_RokUpo;
                    //7. Tacka:
                    retStr += ESC + "H0081" + ESC + "V0269" + ESC + "L0101" + ESC + font1 + H_uvoznik;
                    retStr += ESC + "H0156" + ESC + "V0269" + ESC + "L0102" + ESC + font1b + uvoznik1;
                    retStr += ESC + "H0156" + ESC + "V0293" + ESC + "L0102" + ESC + font1b + uvoznik2;
                }
                // A copy count of zero or less still prints one label, unlike the page-based
                // printer, which prints none.
                int BrojKopija = dd.brojKopija <= 0 ? 1 : dd.brojKopija;
                retStr += ESC + "Q" + BrojKopija;
                retStr += ESC + "Z";
            }
            return retStr;
        }

        private static int ToDots(int inches)
        {
            return (int)Math.Round(inches * DPI);
        }

        private static int ToDots(double inches)
        {
            return (int)Math.Round(inches * DPI);
        }

        private static void SplitNaDva(string instr, int charP, ref string outstr1, ref string outstr2)
        {
            outstr1 = null;
            outstr2 = null;

            if (instr != null)
            {
                if (instr.Length > charP)
                {
                    // The last space inside the first charP characters sets the cut point. For
                    // example, "Alpha Beta Gamma Delta Epsilon" with a limit of 24 gives "Alpha
                    // Beta Gamma Delta" and "Epsilon".
                    int iLast = instr.Substring(0, charP).LastIndexOf(' ');
                    if (iLast > 0)
                    {
                        outstr1 = instr.Substring(0, iLast);
                        outstr2 = instr.Substring(iLast).TrimStart();
                    }
                    else
                    {
                        // When there is no space, or the only space is at index 0, the text is cut
                        // hard at charP characters.
                        outstr1 = instr.Substring(0, charP);
                        outstr2 = instr.Substring(charP);
                    }
                }
                else
                {
                    // A string of at most charP characters stays on one line, and the second
                    // output is null.
                    outstr1 = instr;
                    outstr2 = null;
                }
            }
        }

        private static string skiniNasaSL(string instr)
        {
            string retStr = null;
            if (instr != null)
            {
                // Non-ASCII letters are replaced with ASCII approximations, because the label text
                // is sent as plain characters; a null input stays null.
                retStr = Unidecoder.Unidecode(instr);
            }
            return retStr;
        }

        bool disposed = false;
        public void Dispose()
        {
            if (!disposed)
            {
                disposed = true;
            }
        }
    }
}
