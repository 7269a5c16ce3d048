// Stand-in for System.Printing (the Windows print system, not in Mono): only what the spool
// regulation calls, with the job count read from the CUPS spooler (lpstat -o <queue>).
using System;
using System.Diagnostics;

namespace System.Printing
{
    public class LocalPrintServer : IDisposable
    {
        public PrintQueue GetPrintQueue(string printQueueName)
        {
            return new PrintQueue(printQueueName);
        }

        public void Dispose()
        {
        }
    }

    public class PrintQueue : IDisposable
    {
        private string ime;

        public PrintQueue(string ime)
        {
            this.ime = ime;
            Refresh();
        }

        public bool KeepPrintedJobs { get { return false; } }

        public int NumberOfJobs { get; private set; }

        public void Refresh()
        {
            ProcessStartInfo psi = new ProcessStartInfo("lpstat", "-o \"" + ime + "\"");
            psi.UseShellExecute = false;
            psi.RedirectStandardOutput = true;
            using (Process p = Process.Start(psi))
            {
                string izlaz = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                NumberOfJobs = izlaz.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries).Length;
            }
        }

        public void Dispose()
        {
        }
    }
}
