/*
 * Builds a local RDLC report of order rows from a resource embedded in the assembly, then writes
 * it to PDF or prints it. The constructor records the logged-in username, and LoadReport creates
 * the report, binds the given rows through a BindingSource and sets the date, operator and final
 * parameters. SaveOnly and PrintAndSave work only after LoadReport has run, and they do nothing
 * while the report field is null. Dispose releases the report and clears the field, so output
 * calls made afterwards do nothing until LoadReport runs again.
 */
using Microsoft.Reporting.WinForms;
using SELVAROData;
using SELVAROData.AAA;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace GalriDex.Porudzbine
{
    public class ListaNedostajucihStub : IDisposable
    {

        string username;
        LocalReport report;
        public ListaNedostajucihStub()
        {
            // The operator name is read once, here, so every report loaded later by this instance
            // shows the user who was logged in when it was created.
            username = Authorization.credentials.username;
        }
        
        public void LoadReport(List<SELVARO_VW_PorudzbineKomplet> porudzbine)
        {
            // The short form stamps the report with the current time and marks it not final.
            LoadReport(porudzbine, DateTime.Now, false);
        }

            
        public void LoadReport(List<SELVARO_VW_PorudzbineKomplet> porudzbine, DateTime datum,bool final)
        {
            BindingSource bs = new BindingSource();

            report = new Microsoft.Reporting.WinForms.LocalReport();
            ReportDataSource DataSet1 = new ReportDataSource();
            DataSet1.Name = "DataSet1";
            DataSet1.Value = bs;
            report.DataSources.Add(DataSet1);
            report.ReportEmbeddedResource = "GalriDex.Porudzbine.ListaNedostajucih.rdlc";

            bs.DataSource = typeof(ListaPorudzbinaData);

            bs.DataSource = porudzbine;

            // Parameters are sent as strings: the final flag becomes "True" or "False", and the
            // date uses the current culture's default date and time format.
            report.SetParameters(new ReportParameter[]
            {
                new ReportParameter("datum", datum.ToString()),
                new ReportParameter("operater", username),
                new ReportParameter("final", final.ToString())
            });
        }

        public void SaveOnly(string path)
        {
            if (report != null)
            {
                FileInfo fi = new FileInfo(path);
                using (ReportPrinter reporter = new ReportPrinter(report))
                {
                    // Only the file name part of the path becomes the document name, while the PDF
                    // goes to the full path.
                    reporter.DocumentName = fi.Name;
                    reporter.OutputToPDF(fi.FullName);
                }
            }
        }

        public void PrintAndSave(string path,string printername)
        {
            if(report!=null)
            {
                FileInfo fi = new FileInfo(path);
                using (ReportPrinter reporter = new ReportPrinter(report))
                {
                    reporter.DocumentName = fi.Name;
                    reporter.OutputToPDF(fi.FullName);
                    // The PDF output is requested before the printer is chosen and the job is
                    // sent.
                    reporter.PrinterSettings.PrinterName = printername;
                    reporter.Print();
                }
            }
        }

        bool disposing = false;
        public void Dispose()
        {
            if (!disposing)
            {
                if (report != null)
                {
                    report.Dispose();
                    report = null;
                }
            }
        }

    }

    public class ListaPorudzbinaData : List<SELVARO_VW_PorudzbineKomplet>
    {
        public ListaPorudzbinaData()
        {
        }
    }
}
