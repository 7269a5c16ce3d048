using System.Diagnostics;
using System.Text;

namespace BasicUtils
{
    /// <summary>
    /// Sends the text unchanged as one raw job to the named printer through the system's spooler
    /// (CUPS: lp); true when the spooler took it.
    /// </summary>
    public static class RawPrinterHelper
    {
        public static bool SendStringToPrinter(string printerName, string text)
        {
            ProcessStartInfo psi = new ProcessStartInfo("lp", "-d \"" + printerName + "\" -o raw");
            psi.UseShellExecute = false;
            psi.RedirectStandardInput = true;
            psi.RedirectStandardOutput = true;
            using (Process p = Process.Start(psi))
            {
                byte[] bytes = Encoding.Default.GetBytes(text);
                p.StandardInput.BaseStream.Write(bytes, 0, bytes.Length);
                p.StandardInput.Close();
                p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return p.ExitCode == 0;
            }
        }
    }
}
