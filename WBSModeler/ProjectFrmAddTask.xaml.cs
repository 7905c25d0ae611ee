using System;
using System.Windows;
using System.Windows.Controls;
using WBSModeler;

namespace WBSModeler
{
    /// <summary>
    /// Interaction logic for ProjectFrmAddTask.xaml
    /// </summary>
    public partial class frmAddTask : Window
    {
        /// <summary>
        /// Empty until a button is pressed. Closing the window any other way leaves it empty, not
        /// "Cancel".
        /// </summary>
        internal String oResult = string.Empty;

        /// <summary>
        /// constructor for frmAddTask class
        /// </summary>
        public frmAddTask()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Event handler for Cancel button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            oResult = "Cancel";

            Close();
        }

        /// <summary>
        /// Event handler for Ok bbutton
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            oResult = "Ok";
            Close();
        }

        /// <summary>
        /// return the result
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Callers read the dialog's result as "Ok", "Cancel" or an empty string through
            // ToString.
            return oResult;
        }
    }
}
