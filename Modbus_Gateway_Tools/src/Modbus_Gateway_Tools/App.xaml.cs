/*
 * Holds process-wide state for the WPF application: the translation pack read from the resources
 * at startup, a shared list of selected port names and a culture string. At startup the pack's
 * current language id drives UpdateCulture, which relabels the OK, Cancel, Yes and No buttons of
 * message boxes through MessageBoxManager; on exit the manager is unregistered. Exceptions that
 * reach the dispatcher are written to the log and marked handled so the application keeps running.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Modbus_Gateway_Tools
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Shared translation pack taken from the application resources
        /// </summary>
        public static MultiLang.APLangPack Source = null;
        LogToFile.CLogToFile m_LogToFile = new LogToFile.CLogToFile("App");

        public static List<string> _SelectedPortsNameList = new List<string>();

        // Global culture setting
        public static string Culture
        {
            get;
            set;
        }
        public App()
        {
            // Hooked in the constructor so exceptions thrown on the UI thread are routed to the
            // logging handler below.
            Application.Current.DispatcherUnhandledException += new System.Windows.Threading.DispatcherUnhandledExceptionEventHandler(Current_DispatcherUnhandledException);
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            // Source stays null until startup, so UpdateCulture does nothing before this: the
            // message boxes get the saved language's captions here.
            Source = Application.Current.Resources["LangPack"] as MultiLang.APLangPack;
            UpdateCulture(Source.LangId);
        }

        private void Application_Exit(object sender, ExitEventArgs e)
        {
            System.Windows.MessageBoxManager.Unregister();
        }
        /// <summary>
        /// Update popup Window Text
        /// </summary>
        public static void UpdateCulture(string Culture)
        {
            if (null != Source)
            {

                // The four captions are assigned between Unregister and Register, so each call
                // re-applies the texts currently held in LangText.
                System.Windows.MessageBoxManager.Unregister();
                System.Windows.MessageBoxManager.OK = Source.LangText["OK"];
                System.Windows.MessageBoxManager.Cancel = Source.LangText["Cancel"];
                System.Windows.MessageBoxManager.Yes = Source.LangText["Yes"];
                System.Windows.MessageBoxManager.No = Source.LangText["No"];
                System.Windows.MessageBoxManager.Register();
            }
        }
        void Current_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs ex)
        {
            Exception ex1 = null;
            ex1 = ex.Exception;

            String ExceptionMessage = "UnhandledException:\n";
            // Message, Data, stack trace and source are joined into one text block for the log
            // file.
            ExceptionMessage = ExceptionMessage + "Message: \n" + ex1.Message + "\n\n" + "Data: \n" + ex1.Data + "\n\n" + "Call Stack: \n" + ex1.StackTrace + "\n\n" + "Source: \n" + ex1.Source;
            m_LogToFile.Writelog(ExceptionMessage);
            // Marking the exception handled stops WPF from shutting the application down; the
            // error is only recorded in the log.
            ex.Handled = true;
        }
    }
}
