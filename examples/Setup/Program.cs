// Does the add-in setup's part around the WBS_Security installer class, as the setup's
// custom action would under Windows: creates the add-in's registry key, hands the installer
// its /name=value arguments and runs Install and Commit, or with /u Uninstall.
using Microsoft.Win32;
using System;
using System.Collections;
using System.Configuration.Install;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace Setup
{
    class Program
    {
        const string AddinKey = @"Software\Microsoft\Visio\Addins\WBSModeler";

        static int Main(string[] args)
        {
            // The install state is saved beside the WBS_Security assembly under the .InstallState
            // extension, and uninstall reads it back from there.
            string stateFile = Path.ChangeExtension(typeof(WBS_Security.WBS_Security).Assembly.Location, ".InstallState");
            var installer = new WBS_Security.WBS_Security();
            installer.Context = new InstallContext();
            bool uninstall = false;
            foreach (string arg in args)
            {
                // Each argument loses its leading slashes or dashes and is split at the first '='
                // only. "/dir=a=b" gives dir = "a=b", "/quiet" gives quiet = "", and "/u" or "-u"
                // selects uninstall instead of setting a parameter.
                string[] pair = arg.TrimStart('/', '-').Split(new[] { '=' }, 2);
                if (pair[0] == "u") uninstall = true;
                else installer.Context.Parameters[pair[0]] = pair.Length > 1 ? pair[1] : "";
            }
            try
            {
                if (uninstall)
                {
                    IDictionary savedState = null;
                    // Without a state file, Uninstall is called with a null state.
                    if (File.Exists(stateFile))
                        using (var stream = File.OpenRead(stateFile))
                            savedState = (IDictionary)new BinaryFormatter().Deserialize(stream);
                    installer.Uninstall(savedState);
                    File.Delete(stateFile);
                }
                else
                {
                    // The registry key exists before Install runs; Close only releases the handle.
                    Registry.CurrentUser.CreateSubKey(AddinKey).Close();
                    IDictionary state = new Hashtable();
                    // Install and Commit share one state dictionary, which is then saved for a
                    // later uninstall.
                    installer.Install(state);
                    installer.Commit(state);
                    using (var stream = File.Create(stateFile))
                        new BinaryFormatter().Serialize(stream, state);
                }
            }
            catch (InstallException ex)
            {
                // Only an InstallException gives exit code 1; any other exception ends the program
                // uncaught.
                Console.WriteLine("Error: " + ex.Message);
                return 1;
            }
            // OpenSubKey returns null for a missing key, and the program then prints "No Manifest
            // value.".
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(AddinKey))
            {
                object manifest = key == null ? null : key.GetValue("Manifest");
                Console.WriteLine(manifest == null ? "No Manifest value." : "Manifest: " + manifest);
            }
            return 0;
        }
    }
}
