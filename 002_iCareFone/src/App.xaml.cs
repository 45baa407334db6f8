/*
 * Starts the WPF application by keeping one running instance unless launched with a first argument
 * of "Restart". It then hooks a last-chance exception logger, prepares helpers and managers,
 * connects the device, and writes startup and exit web-log events.
 */
using System;
using System.Windows;
using System.Net;

using Tenorshare.Util.Helper;
using iCareFone.Manager;
using WebLogWrapper;

namespace iCareFone {
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : System.Windows.Application {

        protected override void OnStartup( StartupEventArgs e ) {
            var runningProcess = Tenorshare.Util.MultProcessUtil.RunningInstance();
            // When another instance exists, this process exits if HandleRunningInstance returns
            // true; otherwise it kills the other process and continues starting.
            if ( runningProcess != null && !( e.Args?.Length > 0 && e.Args[ 0 ].Equals( "Restart" ) ) ) {
                if ( Tenorshare.Util.MultProcessUtil.HandleRunningInstance( runningProcess ) )
                    Environment.Exit( 0 );
                else
                    runningProcess.Kill();
            }

            //custom domain handler for unhandled exception
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler( UnhandledExceptionEventHandler );

            DispatcherHelper.Initialize();
            // Raises the per-host limit on concurrent ServicePointManager connections for this
            // process to 200.
            ServicePointManager.DefaultConnectionLimit = 200;

            VersionManager.GetInstance();

            DeviceManager.GetInstance().ConnectDevice();

            WebLogHelper.WriteWebLog( UserOperation.AppStartup );
            
        }

        protected override void OnExit( ExitEventArgs e ) {
            WebLogHelper.WriteWebLog( UserOperation.AppExit );
        }


        /// <summary>
        /// Appends each unhandled exception's text to Exception.log in the current working
        /// directory, and swallows any error while writing.
        /// </summary>
        private static void UnhandledExceptionEventHandler( object sender, UnhandledExceptionEventArgs e ) {
            try {
                System.IO.StreamWriter sw = new System.IO.StreamWriter( "./Exception.log", true );
                sw.WriteLine( e.ExceptionObject );
                sw.Close();
            }
            catch {
            }
        }


    }
}
