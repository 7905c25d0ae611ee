using Visio = Microsoft.Office.Interop.Visio;

namespace WBSModeler
{
    /// <summary>
    /// The add-in that Visio loads
    /// </summary>
    public class ThisAddIn
    {
        private Application wbsApplication;

        /// <summary>
        /// Called by Visio at startup with the running application
        /// </summary>
        /// <param name="visioApplication"></param>
        public void Startup(Visio.Application visioApplication)
        {
            wbsApplication = new Application(visioApplication);
        }
    }
}
