/*
 * Builds a local report of receipt discrepancies from a list of receipt rows, then exports it to
 * PDF and prints it. The operator name is read from the current credentials when the stub is
 * constructed. LoadReport must run before PrintAndSave, because PrintAndSave does nothing while no
 * report is loaded. The report definition is an embedded .rdlc resource whose dataset "DataSet1"
 * is fed through a BindingSource.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Reporting.WinForms;
using SELVAROData;
using SELVAROData.AAA;

namespace GalriDex.Prijem {
    public class ListaNeslaganjaStub : IDisposable {
        private string username = null;
        private LocalReport report = null;
        private bool disposing = false;

        public ListaNeslaganjaStub() {
            username = Authorization.credentials.username;
        }

        public void LoadReport(List<SELVARO_VW_PrijemiKomplet> prijemi) {
            // Uses the current time as the report date.
            LoadReport(prijemi, DateTime.Now);
        }

        public void LoadReport(List<SELVARO_VW_PrijemiKomplet> prijemi, DateTime datum) {
            BindingSource bs = new BindingSource();
            report = new LocalReport();
            ReportDataSource rds = new ReportDataSource();
            // The name must match the dataset name used inside the embedded report definition.
            rds.Name = "DataSet1";
            rds.Value = bs;
            report.DataSources.Add(rds);
            report.ReportEmbeddedResource = "GalriDex.Prijem.PrijemListaNeslaganja.rdlc";
            bs.DataSource = typeof(ListaPrijemaData);
            bs.DataSource = prijemi;
            // The date is passed as text through DateTime.ToString, so its format follows the
            // current culture.
            report.SetParameters(new ReportParameter[] {
                new ReportParameter("datum", datum.ToString()), 
                new ReportParameter("operater", username)
            });
        }

        public void PrintAndSave(string path, string printername) {
            if (report != null) {
                // FileInfo supplies both the bare file name for the print job and the full path
                // for the PDF.
                System.IO.FileInfo fi = new System.IO.FileInfo(path);
                using (ReportPrinter rp = new ReportPrinter(report)) {
                    rp.DocumentName = fi.Name;
                    // The PDF is written first, and the same ReportPrinter then sends the report
                    // to the chosen printer.
                    rp.OutputToPDF(fi.FullName);
                    rp.PrinterSettings.PrinterName = printername;
                    rp.Print();
                }
            }
        }

        public void Dispose() {
            if (!disposing) {
                // Setting report to null after disposing makes a repeated call a no-op.
                if (report != null) {
                    report.Dispose();
                    report = null;
                }
            }
        }
    }

    /// <summary>
    /// Adds no members; used as the BindingSource's item type.
    /// </summary>
    public class ListaPrijemaData : SELVARO_VW_PrijemiKomplet {
    }

}
