/*
 * Runs the WBS_Security installer against the current user's add-in registry key and checks how
 * Install, Uninstall and Rollback treat its Manifest value and the state dictionary. Each test
 * starts and ends without the key. It creates the key when the installer should find one and reads
 * the value back through Manifest.
 */
using Microsoft.Win32;
using System;
using System.Collections;
using System.Configuration.Install;
using Xunit;

namespace WBSModeler.Tests
{
    public class SecurityInstallerTests : IDisposable
    {
        const string AddinKey = @"Software\Microsoft\Visio\Addins\WBSModeler";

        public SecurityInstallerTests()
        {
            // With throwOnMissingSubKey false an absent key is no error, so every test begins from
            // the same empty state.
            Registry.CurrentUser.DeleteSubKeyTree(AddinKey, false);
        }

        public void Dispose()
        {
            Registry.CurrentUser.DeleteSubKeyTree(AddinKey, false);
        }

        /// <summary>
        /// The installer takes its settings only from the context parameters targetDir and
        /// allUsers.
        /// </summary>
        static WBS_Security.WBS_Security Installer(string targetDir, string allUsers = "1")
        {
            var installer = new WBS_Security.WBS_Security();
            installer.Context = new InstallContext();
            installer.Context.Parameters["targetDir"] = targetDir;
            installer.Context.Parameters["allUsers"] = allUsers;
            return installer;
        }

        static object Manifest()
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(AddinKey))
                return key == null ? null : key.GetValue("Manifest");
        }

        [Fact]
        public void InstallWritesManifestAndSavesAllUsers()
        {
            Registry.CurrentUser.CreateSubKey(AddinKey).Close();
            var state = new Hashtable();
            Installer("/opt/wbs/").Install(state);
            // The value is targetDir followed by WBSModeler.vsto and |vstolocal, and allUsers "1"
            // is saved into state as true.
            Assert.Equal("/opt/wbs/WBSModeler.vsto|vstolocal", Manifest());
            Assert.Equal(true, state["allUsers"]);
        }

        [Fact]
        public void UninstallRemovesManifest()
        {
            Registry.CurrentUser.CreateSubKey(AddinKey).Close();
            var state = new Hashtable();
            Installer("/opt/wbs/").Install(state);
            Installer("/opt/wbs/").Uninstall(state);
            Assert.Null(Manifest());
        }

        [Fact]
        public void InstallWithoutTargetDirFails()
        {
            Registry.CurrentUser.CreateSubKey(AddinKey).Close();
            // An empty target directory throws before anything is written.
            var error = Assert.Throws<InstallException>(() => Installer("").Install(new Hashtable()));
            Assert.Equal("Cannot set the security policy. The specified target directory is not valid.", error.Message);
            Assert.Null(Manifest());
        }

        [Fact]
        public void InstallWithoutKeyWritesNothingButSavesState()
        {
            var state = new Hashtable();
            // Without the key nothing is created, yet allUsers "" is still saved into state, as
            // false.
            Installer("/opt/wbs/", "").Install(state);
            Assert.Null(Registry.CurrentUser.OpenSubKey(AddinKey));
            Assert.Equal(false, state["allUsers"]);
        }

        [Fact]
        public void RollbackAndUninstallWithoutStateRemoveNothing()
        {
            Registry.CurrentUser.CreateSubKey(AddinKey).Close();
            Installer("/opt/wbs/").Install(new Hashtable());
            // Rollback with an empty state and Uninstall with null both leave the value, so
            // removal depends on the state that Install filled in being passed back.
            Installer("/opt/wbs/").Rollback(new Hashtable());
            Installer("/opt/wbs/").Uninstall(null);
            Assert.Equal("/opt/wbs/WBSModeler.vsto|vstolocal", Manifest());
        }

        [Fact]
        public void RollbackAfterInstallRemovesManifest()
        {
            Registry.CurrentUser.CreateSubKey(AddinKey).Close();
            var state = new Hashtable();
            Installer("/opt/wbs/").Install(state);
            Installer("/opt/wbs/").Rollback(state);
            Assert.Null(Manifest());
        }
    }
}
