/*
 * Prints one declaration label through either an SBPL printer or a PrintDocument-based printer,
 * selected by Preferences.lblSBPLPrinting. The constructor creates the SBPL printer up front,
 * while the PrintDocument printer is created on the first Print call and then reused. Before
 * printing, Print can wait for the named Windows queue to drain so labels are not piled onto a
 * busy spool. Dispose releases whichever printer was created, so one stub should be disposed after
 * its last Print.
 */
using System;
using SELVAROData;
using SELVAROData.SELVAROArtikli;
using SELVAROData.AAA;

namespace GalriDex.Prijem {
    public class DeklaracijaStub : IDisposable {
        /// <summary>
        /// Holds either the SBPL printer or an IPrinterDeklaracija, typed as IDisposable so Dispose
        /// can release either one.
        /// </summary>
        private IDisposable deklp = null;
        private bool disposing = false;
        public DeklaracijaStub() {
            if (Preferences.lblSBPLPrinting) {
                deklp = new SBPLPrinterDeklaracija();
            }
        }

        public void Print(DeklaracijaData deklaracija, string docname, string printername) {
            #region spool regulation
            Int32 cnt = 100;
            System.Threading.ManualResetEvent mre = new System.Threading.ManualResetEvent(false);
            if (Preferences.LblSpoolRegulation) {
                using (var printServer = new System.Printing.LocalPrintServer()) {
                    using (var pq = printServer.GetPrintQueue(printername)) {
                        if (pq != null) {
                            // A queue that keeps printed jobs never reaches zero jobs, so the wait
                            // is skipped there.
                            if (!pq.KeepPrintedJobs) {
                                // Polls about every 100 ms for at most 100 rounds, so the wait is
                                // capped near 10 seconds. The event is never set, so WaitOne works
                                // only as a timed sleep.
                                while (pq.NumberOfJobs > 0 && cnt-- > 0) {
                                    mre.WaitOne(100);
                                    pq.Refresh();
                                }
                            }
                        }
                    }
                }
            }
            mre.Dispose();
            #endregion
            if (deklaracija != null) {
                if (!Preferences.lblSBPLPrinting) {
                    IPrinterDeklaracija deklp;
                    // The printer type is chosen from the tipID of the first declaration printed:
                    // 1 selects the PELTAVIO layout, any other value the default one. Later calls
                    // reuse that instance whatever their tipID.
                    if (this.deklp == null) {
                        switch (deklaracija.tipID) {
                            case 1:
                                this.deklp = new PrinterDeklaracijaPELTAVIO();
                                break;
                            default:
                                this.deklp = new PrinterDeklaracija();
                                break;
                        }
                    }
                    deklp = (IPrinterDeklaracija)this.deklp;
                    deklp.DocumentName = docname;
                    deklp.PrinterSettings.PrinterName = printername;
                    deklp.UcitajDeklaraciju(deklaracija);
                    deklp.Print();
                    // Marks the declaration as printed once Print has returned without throwing.
                    deklaracija.odstampana = true;
                } else {
                    // With SBPL enabled but no SBPL printer built in the constructor, nothing is
                    // printed and the flag is left unset.
                    if (this.deklp != null) {
                        SBPLPrinterDeklaracija deklp = (SBPLPrinterDeklaracija)this.deklp;
                        deklp.DocumentName = docname;
                        deklp.PrintDeclaration(deklaracija, printername);
                        deklaracija.odstampana = true;
                    }
                }
            }
        }

        public void Dispose() {
            // The flag makes a second Dispose call do nothing.
            if (!disposing) {
                disposing = true;
                if (deklp != null) {
                    deklp.Dispose();
                }
            }
        }
    }
}
