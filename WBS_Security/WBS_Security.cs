using Microsoft.Win32;
using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;

namespace WBS_Security
{
	/// <summary>
	/// This installer writes the add-in's manifest path into the
	/// current user's Visio add-in registry key and removes it again
	/// on rollback or uninstall.
	/// </summary>
	[RunInstaller(true)]
	[System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.Demand, Name = "FullTrust")]
	public class WBS_Security : Installer
	{

        /// <summary>
        /// The registry key for the entry in the manifest file (stored in current user).
        /// </summary>
        private RegistryKey manifestRegistryKey = null;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing) 
			{
				if (components != null) 
				{
					components.Dispose();
				}
            }
			base.Dispose( disposing );
		}

       #region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
				this.components = new System.ComponentModel.Container();
		}
		#endregion
        #region Installer Overrides

		public WBS_Security()
		{
			InitializeComponent();
		}

		public override void Install(IDictionary stateSaver)
		{
			base.Install(stateSaver);
            // Get the list of command-line parameters:
            string allusers = this.Context.Parameters["allUsers"];
            string targetdir = this.Context.Parameters["targetDir"];
            // targetDir is joined to the file name with no separator, so it must already end with
            // a backslash, e.g. "C:\App\" gives "C:\App\WBSModeler.vsto|vstolocal".
            if (string.IsNullOrEmpty(targetdir))
            {
                // If the parameter is missing or the path is empty, throw an exception.
                throw new InstallException("Cannot set the security policy. The specified target directory is not valid.");
            }
            if (stateSaver == null) throw new ArgumentNullException("stateSaver");
			try
			{
                // Only the exact string "1" counts as all users; a missing parameter gives false.
                bool forAllUsers = string.Equals(allusers, "1");
                // A failure writing the registry value is passed on, so installation fails
                // instead of succeeding without the manifest entry.
                // Only an existing key is written; OpenSubKey returns null when the key is
                // absent, so nothing is created and the manifest value is skipped.
                using (manifestRegistryKey = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Visio\Addins\WBSModeler", true))
                    if (manifestRegistryKey != null)
                        manifestRegistryKey.SetValue("Manifest", targetdir + "WBSModeler.vsto|vstolocal", RegistryValueKind.String);
                // The saved flag is what Rollback and Uninstall test for; without it they return
                // early and leave the Manifest value in place.
                stateSaver.Add("allUsers", forAllUsers);
			}
			catch(Exception exc)
			{
                throw new InstallException("Cannot set the security policy.", exc);
			}
		}

		public override void Rollback(IDictionary savedState)
		{
            base.Rollback(savedState);
			// Nothing is removed when Install never saved state, such as after an early failure.
			if( savedState == null || savedState["allUsers"] == null ) return;
			try
			{
				bool allusers = ((bool)savedState["allUsers"]);
                using (manifestRegistryKey = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Visio\Addins\WBSModeler", true))
                // Passing false makes a missing value a no-op instead of an exception, so repeated
                // removal is harmless.
                    if (manifestRegistryKey != null)
                        manifestRegistryKey.DeleteValue("Manifest", false);
			}
			catch(Exception exc)
            {
                throw new InstallException("Cannot remove the security policy.", exc);
			}
		}


		public override void Uninstall(IDictionary savedState)
		{
			base.Uninstall(savedState);
            // Same guard as Rollback: removal only runs when Install recorded its state.
            if (savedState == null || savedState["allUsers"] == null) return;
			try
			{
				bool allusers = ((bool)savedState["allUsers"]);
                using (manifestRegistryKey = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Visio\Addins\WBSModeler", true))
                    if (manifestRegistryKey != null)
                        manifestRegistryKey.DeleteValue("Manifest", false);
			}
			catch(Exception exc)
            {
                throw new InstallException("Cannot remove the security policy.", exc);
			}
		}

		#endregion
	}
}
