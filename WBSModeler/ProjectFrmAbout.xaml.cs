using System;
using System.Reflection;
using Microsoft.Win32;
using System.Windows;
using System.Diagnostics;
using System.Windows.Navigation;
using WBSModeler.Properties;

namespace WBSModeler
{
    /// <summary>
    /// Interaction logic for ProjectFrmAbout.xaml
    /// </summary>
    public partial class frmAbout : Window
    {
        /// <summary>
        /// Constructor for the class
        /// </summary>
        public frmAbout()
        {
            InitializeComponent();
            lblInfo.Content = "WBS Modeler Add-In Version " + Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }

        /// <summary>
        /// Event handler for Ok button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// This method will handle hyperlink click event to open in browser
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void hyperVisio_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            try
            {
                string browserPath = GetDefaultBrowserPath();
                // The link opens through the browser path read from the registry, not through the
                // hyperlink's NavigateUri. Without a path the error has already been shown.
                if (browserPath.Length > 0)
                    Process.Start(browserPath, Properties.Resources.URL_ABOUT);
            }
            catch (Exception ex)
            {
                ExceptionHandler.LogException(ex);
                ExceptionHandler.DisplayException(Global.WBSApplication, ex);
            }
        }

        /// <summary>
        /// Returns the default browser path
        /// </summary>
        /// <returns></returns>
        private static string GetDefaultBrowserPath()
        {

            string urlAssociation = "";
            try
            {
                // The command value looks like "\"C:\\path\\browser.exe\" -args", and splitting on
                // quotes keeps the executable path.
                string key = @"htmlfile\shell\open\command";
                using (RegistryKey registryKey = Registry.ClassesRoot.OpenSubKey(key, false))
                {
                    // A missing key or an unquoted value throws. The error is reported and the
                    // empty string is returned.
                    urlAssociation = ((string)registryKey.GetValue(null, null)).Split('"')[1];
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.LogException(ex);
                ExceptionHandler.DisplayException(Global.WBSApplication, ex);
            }
            return urlAssociation;
        }
    }
}
