/*
 * Describes a declaration-label printer with the usual print-document settings and events, plus a
 * method that queues one declaration. Callers can queue declarations and print them through this
 * contract alone.
 */
using SELVAROData;
using SELVAROData.SELVAROArtikli;
using System.Drawing.Printing;

namespace GalriDex.Prijem
{
    public interface IPrinterDeklaracija
    {
        PageSettings DefaultPageSettings { get; set; }
        string DocumentName { get; set; }
        bool OriginAtMargins { get; set; }
        PrintController PrintController { get; set; }
        PrinterSettings PrinterSettings { get; set; }

        event PrintEventHandler BeginPrint;
        event PrintEventHandler EndPrint;
        event PrintPageEventHandler PrintPage;
        event QueryPageSettingsEventHandler QueryPageSettings;

        void UcitajDeklaraciju(DeklaracijaData dekl);
        void Print();
        void Dispose();
    }
}
