using HeadSetupProUI.ViewModel;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Threading;
using System.Windows;

namespace HeadSetupProUI
{
    /// <summary>
    /// The application that a later launch signals instead of starting a second copy.
    /// </summary>
    public interface ISingleInstanceApp
    {
        bool SignalExternalCommandLineArgs(IList<string> args);
    }

    /// <summary>
    /// Lets one instance of T run per user: a named mutex marks the first instance, and a named
    /// pipe carries a later launch's command line to it, where it reaches
    /// SignalExternalCommandLineArgs on the UI thread.
    /// </summary>
    public static class SingleInstance<T> where T : Application, ISingleInstanceApp
    {
        private static Mutex singleInstanceMutex;
        private static string channelName;

        /// <summary>
        /// True for the first instance, which then listens for later launches; a later launch
        /// passes its command line to the first one and gets false.
        /// </summary>
        public static bool InitializeAsFirstInstance(string uniqueName)
        {
            // The user name keeps the instances of different users on one machine apart.
            string applicationIdentifier = uniqueName + Environment.UserName;
            channelName = applicationIdentifier + ".SingleInstanceChannel";
            bool isFirstInstance;
            singleInstanceMutex = new Mutex(true, applicationIdentifier, out isFirstInstance);
            if (isFirstInstance)
            {
                new Thread(ListenForLaterLaunches) { IsBackground = true }.Start();
            }
            else
            {
                SignalFirstInstance(Environment.GetCommandLineArgs());
            }
            return isFirstInstance;
        }

        /// <summary>
        /// Frees the mutex; called on the thread that created it, after the application has run.
        /// </summary>
        public static void Cleanup()
        {
            if (singleInstanceMutex != null)
            {
                singleInstanceMutex.ReleaseMutex();
                singleInstanceMutex.Close();
                singleInstanceMutex = null;
            }
        }

        /// <summary>
        /// Reads one command line (one argument a line) per connection and hands it to the
        /// application on its dispatcher. Any failure is logged and ends the listening.
        /// </summary>
        private static void ListenForLaterLaunches()
        {
            try
            {
                while (true)
                {
                    List<string> args = new List<string>();
                    using (NamedPipeServerStream server = new NamedPipeServerStream(channelName, PipeDirection.In))
                    {
                        server.WaitForConnection();
                        StreamReader reader = new StreamReader(server);
                        string line;
                        while ((line = reader.ReadLine()) != null)
                        {
                            args.Add(line);
                        }
                    }
                    Application application = Application.Current;
                    if (application != null)
                    {
                        application.Dispatcher.BeginInvoke(new Action(() => ((T)application).SignalExternalCommandLineArgs(args)));
                    }
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("SingleInstance ListenForLaterLaunches : " + ex.Message + ex.StackTrace);
            }
        }

        private static void SignalFirstInstance(IList<string> args)
        {
            try
            {
                using (NamedPipeClientStream client = new NamedPipeClientStream(".", channelName, PipeDirection.Out))
                {
                    client.Connect(5000);
                    StreamWriter writer = new StreamWriter(client);
                    foreach (string arg in args)
                    {
                        writer.WriteLine(arg);
                    }
                    writer.Flush();
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("SingleInstance SignalFirstInstance : " + ex.Message + ex.StackTrace);
            }
        }
    }
}
