/*
 * Builds a packing-list RDLC report whose layout depends on the language most common among the
 * given order rows. LoadReport looks first for a language-specific definition file beside the
 * executing assembly. If that file is missing, it uses an embedded resource for that language, or
 * the generic embedded resource when no language-specific one exists. It then binds the rows and
 * sets the print-all, date, operator, final and weights parameters. PrintAndSave writes a PDF of
 * the loaded report and then prints it, and Dispose releases the report.
 */
using Microsoft.Reporting.WinForms;
using SELVAROData;
using SELVAROData.AAA;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.IO;
using System.Windows.Forms;
using SELVAROBasicUtils;

namespace GalriDex.Porudzbine
{
    public class ListaZaPakovanjeStub : IDisposable
    {

        string username;
        LocalReport report;
        public ListaZaPakovanjeStub()
        {
            username = Authorization.credentials.username;
        }
        
        public void LoadReport(List<SELVARO_VW_PorudzbineKomplet> porudzbine)
        {
            // The short form prints without all quantities, not final, with weights, and stamped
            // with the current time.
            LoadReport(porudzbine,false, false, true, DateTime.Now);
        }
            
        public void LoadReport(List<SELVARO_VW_PorudzbineKomplet> porudzbine,bool PrintAllQTY, bool final, bool stampajMase, DateTime datum)
        {
            bool inited = false;
            string ending = "";
            string jezik = null;
            FileInfo resFI = null;

            BindingSource bs = new BindingSource();

            // The report object is created before the list is checked, so a later PrintAndSave
            // call still finds a non-null report even when no rows were given.
            report = new Microsoft.Reporting.WinForms.LocalReport();
            ReportDataSource DataSet1 = new ReportDataSource();
            DataSet1.Name = "DataSet1";
            DataSet1.Value = bs;
            report.DataSources.Add(DataSet1);

            // With a null or empty list, nothing below runs: the report keeps its data source but
            // gets no definition and no parameters.
            if (porudzbine != null && porudzbine.Any())
            {
                // GroupBy keeps groups in order of first appearance and OrderByDescending is
                // stable, so a tie goes to the language seen first. For example, codes sr, en, en
                // pick en, and codes sr, en pick sr.
                var najcesciJezik = porudzbine.GroupBy(pr => pr.kodJezika).OrderByDescending(grp => grp.Count()).FirstOrDefault();
                jezik = najcesciJezik != null ? najcesciJezik.Key : null;

                if (jezik != null)
                {
                    // A null language code leaves the ending empty, so the generic file and
                    // resource names are used.
                    ending = "_" + jezik;
                }

                try
                {
                    string basedir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                    // For language sr this is the Porudzbine folder under the assembly directory,
                    // file ListaZaPakovanje_sr.rdlc. A file found here takes precedence over the
                    // embedded resources.
                    resFI = new FileInfo(basedir + "\\Porudzbine\\ListaZaPakovanje" + ending + ".rdlc");
                    if (resFI.Exists)
                    {
                        using (FileStream fs = resFI.OpenRead())
                        {
                            // If loading fails, the outer catch names the file and the language.
                            report.LoadReportDefinition(fs);
                            inited = true;
                        }
                    }
                    else
                    {
                        //rdlc report:
                        try
                        {
                            string resFullName = "GalriDex.Porudzbine.ListaZaPakovanje" + ending + ".rdlc";
                            string[] arrResources = Assembly.GetExecutingAssembly().GetManifestResourceNames();
                            // When no resource matches the language suffix, the generic
                            // packing-list resource is used.
                            if (!arrResources.Contains(resFullName))
                            {
                                resFullName = "GalriDex.Porudzbine.ListaZaPakovanje.rdlc";
                            }
                            report.ReportEmbeddedResource = resFullName;
                            inited = true;
                        }
                        catch(Exception)
                        {

                        }

                    }
                    
                }
                catch(Exception)
                {
                    // A language file that fails to load gets here, as do errors outside the inner
                    // try block, for example when the assembly location cannot be resolved.
                    throw new Exception("Ne mogu da učitam RDLC fajl: '" + resFI?.FullName + "', za jezik: " + jezik + ".");
                }
                
                bs.DataSource = typeof(ListaPorudzbinaData);
                bs.DataSource = porudzbine;

                // Every value is passed as text: booleans become "True" or "False", and the date
                // uses the current culture's format.
                report.SetParameters(new ReportParameter[]
                {
                    new ReportParameter("stampajSve", PrintAllQTY.ToString()),
                    new ReportParameter("datum", datum.ToString()),
                    new ReportParameter("operater", username),
                    new ReportParameter("final", final.ToString()),
                    new ReportParameter("stampajMase", stampajMase.ToString())
                });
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
                    // The PDF output is requested before the printer name is set and the job is
                    // sent.
                    reporter.OutputToPDF(fi.FullName);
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

}
