/*
 * Helpers shared by the UI tests, which all run on one thread with the Windows Forms message loop
 * driven by hand. WaitFor polls a condition while pumping messages, NewConfigFolder gives each
 * test its own empty configuration folder, and Frame and HexLine build protocol messages and Intel
 * HEX records. Test parallelization is turned off for the whole assembly because these helpers
 * change a process-wide environment variable and drive a shared message loop.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ObviVik.Tests
{
    internal static class TestHelpers
    {
        /// <summary>
        /// Waits, pumping the window messages, until the condition holds or the time is up.
        /// </summary>
        public static bool WaitFor(Func<bool> Condition, int Timeout_ms = 10000)
        {
            // The condition is checked before the clock, so a condition that already holds returns
            // true at once without pumping any messages.
            Stopwatch Watch = Stopwatch.StartNew();
            while (!Condition())
            {
                if (Watch.ElapsedMilliseconds > Timeout_ms)
                {
                    return false;
                }
                // Processing queued messages here lets the form's handlers and any invoked UI
                // updates run on this thread, which is also the thread that is waiting.
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return true;
        }

        /// <summary>
        /// Points the user configuration at a new empty folder.
        /// </summary>
        public static string NewConfigFolder()
        {
            // The GUID makes the folder name unique for each call, so tests never see a
            // configuration saved by an earlier test.
            string Folder = Path.Combine(Path.GetTempPath(), "easycard-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            // This is set for the whole process, so code that later reads or writes the user
            // configuration uses this folder.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Folder);
            return Folder;
        }

        public static CEvberex485Message Frame(ECardCommands Command, byte Address, params byte[] Data)
        {
            return new CEvberex485Message(Command, Address, Data);
        }

        /// <summary>
        /// Intel HEX line with its checksum.
        /// </summary>
        public static string HexLine(int Address, byte Type, params byte[] Data)
        {
            // The checksum covers the byte count, both address bytes, the record type and every
            // data byte.
            int Sum = Data.Length + (Address >> 8) + (Address & 0xFF) + Type;
            string Line = String.Format(":{0:X2}{1:X4}{2:X2}", Data.Length, Address, Type);
            foreach (byte Value in Data)
            {
                Line += Value.ToString("X2");
                Sum += Value;
            }
            // Negating the sum and keeping the low byte gives the two's complement, so all bytes
            // of the record add up to zero. For example, HexLine(0x0010, 0, 0xAB) sums 1 + 0x00 +
            // 0x10 + 0 + 0xAB = 0xBC and returns ":01001000AB44".
            return Line + ((byte)(-Sum)).ToString("X2");
        }
    }
}
