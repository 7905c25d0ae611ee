using System;
using Visio = Microsoft.Office.Interop.Visio;
using MSP = Microsoft.Office.Interop.MSProject;
using System.Windows.Forms;
using System.Windows.Interop;

namespace WBSModeler
{
    /// <summary>
    /// This class wll handle the Visio Objects eventing functionalities
    /// </summary>
    public class VisioDocument
    {
        public ProjectInfo projectInformation;
        public Ribbon ribbonMenu;
        public MSP.Project msProject;
        Visio.Document visioDocument;
        ElementExplorer elementExplorerWindow = null;
        AddonWindowWrapper elementExplorerVisioWindow = null;

        /// <summary>
        /// Setter for ElementExplorer
        /// </summary>
        public ElementExplorer ElementExplorer
        {

            set
            {
                elementExplorerWindow = value;
            }
        }

        /// <summary>
        /// Getter and setter for Visio Document
        /// </summary>
        public Visio.Document CurrentDocument
        {
            get
            {
                return visioDocument;
            }
            set
            {
                visioDocument = value;
            }
        }

        /// <summary>
        /// Getter and setter for ButtonEnable flag
        /// </summary>
        public bool IsEnabled
        {
            get;
            set;
        }

        /// <summary>
        /// Getter and setter for GUID
        /// </summary>
        public string guid
        {
            get;
            set;
        }

        /// <summary>
        /// Constructor for VisioDocument class
        /// </summary>
        /// <param name="visDocument"></param>
        public VisioDocument(Visio.Document visDocument)
        {
            if (visDocument != null)
            {
                try
                {
                    visioDocument = visDocument;
                    ribbonMenu = new Ribbon();
                    // Each tracked drawing gets its own Ribbon instance, registered for drawing
                    // mode only.
                    visDocument.Application.RegisterRibbonX(ribbonMenu, visDocument, Visio.VisRibbonXModes.visRXModeDrawing, "WBS Modeler");
                    this.IsEnabled = false;

                    // Gives the document a fresh identifier for each session.
                    guid = Guid.NewGuid().ToString();
                    projectInformation = new ProjectInfo();
                }
                catch (Exception ex)
                {
                    ExceptionHandler.LogException(ex);
                    ExceptionHandler.DisplayException(Global.WBSApplication, ex);
                }
            }
        }

        /// <summary>
        /// Getter for VisioWindow that has user control for WBS Explorer
        /// </summary>
        internal AddonWindowWrapper ElementExplorerVisioWindow
        {
            // Creates the explorer window lazily and only once. After Terminate sets it to null,
            // the next read builds a new one.
            get
            {
                try
                {
                    if (elementExplorerWindow == null)
                    {
                        elementExplorerWindow = new ElementExplorer();
                    }
                    if (elementExplorerVisioWindow == null)
                    {
                        elementExplorerVisioWindow = new AddonWindowWrapper(false);
                        elementExplorerVisioWindow.FormToShow = elementExplorerWindow;
                        foreach (Visio.Window visioWindow in Global.WBSApplication.Windows)
                        {
                            // visDrawing selects a drawing window that belongs to this document. If no
                            // such window is open, the wrapper is returned without being shown.
                            if (visioWindow.Type == (short)Visio.VisWinTypes.visDrawing && visioWindow.Document == this.visioDocument)
                            {
                                elementExplorerVisioWindow.ShowWindow(visioWindow, "{B4393601-9309-4707-B159-D8DFA82D409F}", 1);
                                elementExplorerVisioWindow.WindowCaption = "WBS Element Explorer";
                                // Starts hidden, so the ribbon toggle decides when the explorer
                                // appears.
                                elementExplorerVisioWindow.Visible = false;
                                elementExplorerVisioWindow.Terminate += new AddonWindowWrapper.TerminateEventHandler(elementExplorerVisioWindow_Terminate);
                                break;
                            }
                        }

                    }
                }
                catch (Exception ex)
                {
                    ExceptionHandler.LogException(ex);
                }
                return elementExplorerVisioWindow;
            }
        }

        /// <summary>
        /// Handle when the WBS Explorer window is closed
        /// </summary>
        private void elementExplorerVisioWindow_Terminate()
        {

            if (elementExplorerVisioWindow != null)
            {
                elementExplorerVisioWindow.Visible = false;
                elementExplorerVisioWindow = null;
                // Makes the ribbon query the toggle again, so its pressed state follows the window
                // that was closed.
                ribbonMenu.ribbon.InvalidateControl("tgbtnExploreWindow");
            }
        }
    }
}
