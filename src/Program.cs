using System;
using System.Windows.Forms;
using System.Threading;

namespace ObviVik
{
    static class Program
    {
        /// <summary>
        /// Mutex to limit application to run only one instance.
        /// </summary>
        static Mutex OneInstanceMutex = new Mutex(false, "cardtool.example - one instance");

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            //allow only one app instance (critical for AvrDude)
            if (OneInstanceMutex.WaitOne(2000, false) == false)
            {
                //seems to be that App is running other instance, quit
                return;
            }

            //soft main loop
            try
            {
                //name the first thread
                Thread.CurrentThread.Name = "Main thread";
                System.Console.WriteLine("Main thread ID: " + Thread.CurrentThread.ManagedThreadId);

                // Both calls must come before any window is created.
                // SetCompatibleTextRenderingDefault throws otherwise.
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                // This blocks until the main form closes. The finally is only entered after
                // WaitOne succeeded, so the mutex is owned when it is released.
                Application.Run(new FormMain());
            }
            finally
            {
                //enshure to release mutex at exit
                OneInstanceMutex.ReleaseMutex();
            }
        }
    }
}
