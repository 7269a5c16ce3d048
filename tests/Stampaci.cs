using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace GalriDex.Tests
{
    /// <summary>
    /// The CUPS queues that stubs/setup.sh adds write each job to one file under /tmp/printers/.
    /// </summary>
    static class Stampaci
    {
        public static string[] Poslovi(string red)
        {
            return Directory.GetFiles("/tmp/printers/" + red, "*.prn");
        }

        /// <summary>
        /// Waits for the job that appeared since the listing pre and returns it; more than one
        /// fails.
        /// </summary>
        public static byte[] NoviPosao(string red, string[] pre)
        {
            for (int i = 0; i < 300 && Poslovi(red).Length == pre.Length; i++)
            {
                Thread.Sleep(100);
            }
            Thread.Sleep(300);
            return File.ReadAllBytes(Assert.Single(Poslovi(red).Except(pre)));
        }

        public static void Komanda(string ime, string argumenti)
        {
            using (Process p = Process.Start(ime, argumenti))
            {
                p.WaitForExit();
            }
        }
    }
}
