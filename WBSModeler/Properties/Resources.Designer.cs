using System.Resources;

namespace WBSModeler.Properties
{
    /// <summary>
    /// Strongly typed access to Resources.resx.
    /// </summary>
    internal class Resources
    {
        private static readonly ResourceManager resourceManager = new ResourceManager("WBSModeler.Properties.Resources", typeof(Resources).Assembly);

        /// <summary>
        /// The address that the About window opens.
        /// </summary>
        internal static string URL_ABOUT
        {
            get { return resourceManager.GetString("URL_ABOUT"); }
        }
    }
}
