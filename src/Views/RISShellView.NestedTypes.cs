#region Namespaces

using System;
using System.Collections;
using System.Windows.Forms;

using log4net;

using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.Lib.LogWriter;
using Velneto.LandeTor.UI.Main_Components;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Main_Components.Screen_Patient;
using Velneto.LandeTor.UI.Main_Components.Screen_Patient.MassSchedule;
using Infragistics.Win;
using Infragistics.Win.UltraWinToolbars;
using LogManager = Velneto.LandeTor.Lib.LogWriter.LogManager;

#endregion // Namespaces
namespace Velneto.LandeTor.UI.Views
{
    public partial class RISShellView : RISForm, IComponents
    {
        #region Enumerations And Delegate Functions

        public delegate void DoRecognizerChangedCallback(string e);
        public delegate void DoStatusBarUpdateCallback(object sender, EventArgs e);
        public delegate void EmptyCallback();
        private delegate void NoParamDelegate();
        public delegate void ShowStudyEventHandler(string aXMLString);
        public delegate void DoSendKeysCallback(string e);

        #endregion // Enumerations And Delegate Functions

        public static new readonly ILog perfLogger =  LogManager.GetCachedLogger("RISActions");
        #region Logging Declarations and Event Handlers

        public static ILog LoggerWorklist = LogManager.GetCachedLogger("Worklist");
        #endregion

        public class ToolStripItemComparer : IComparer
        {
            // Compares the item texts, ignoring case.
            public int Compare(object x, object y)
            {
                var menuItem_X = (ToolStripItem)x;
                var menuItem_Y = (ToolStripItem)y;

                // A case-insensitive compare, so "patient" and "Patient" sort as equal. The casts
                // throw InvalidCastException if an item is not a ToolStripItem.
                return String.Compare(menuItem_X.Text, menuItem_Y.Text, true);
            }
        }

        #region Singleton Related

        private static readonly object mInstanceLock = new object();
        private static RISShellView mInstance = null;


        private static string mPatientSearch = "Patient Search";
        #endregion // Singleton Related

        private class ToolbarManagerCreationFilter : IUIElementCreationFilter
        {
            /// <summary>
            /// Using the Toolbar.Rect to track the toolbar positioning once modified.
            /// Set this list with the parent.element.ToString().rect.X, have to use the X becasue at the moment of  
            /// the AfterCreateChildElements event Width and Height are not yet set in the UI element
            /// </summary>
            private System.Collections.Generic.List<string> ModifiedElement;
            public ToolbarManagerCreationFilter()
            {
                // The list lives as long as the filter does and is never cleared, so every key
                // stays recorded for the filter's lifetime.
                ModifiedElement = new System.Collections.Generic.List<string>();
            }

            /// <summary>
            /// Event handler for the AfterCreateChildElements event.
            /// Adjusts the tool bar tools positions if needed
            /// </summary>
            /// <param name="element">Toolbar Element</param>
            public void AfterCreateChildElements(UIElement element)
            {
                // Elements that do not belong to an UltraToolbar are ignored.
                if (element.GetContext(typeof(UltraToolbar)) != null)
                {
                    var toolBar = (UltraToolbar)element.GetContext(typeof(UltraToolbar));

                    // Toolbar keys are compared ignoring case.
                    if (string.Compare(toolBar.Key, MassSchedulingToolbar.KEY_MassSchedToolBar, true) == 0)
                    {
                        // The key joins the parent's ToString() with its Rect.X, because Width and
                        // Height are not yet set at this point. A parent whose X has changed since
                        // it was recorded gets a new key and is repositioned again.
                        if (element.Parent != null && !ModifiedElement.Contains(element.Parent.ToString() + element.Parent.Rect.X))
                        {
                            string msg = string.Format("Reposition RefreshDataTool - Parent Element: {0}; Element:{1}, Element.Rect: {2}, Children:{3}", element.Parent, element, element.Rect, element.ChildElements.Count);
                            System.Diagnostics.Trace.WriteLine(msg, "Information");
                            // The whole parent element is moved, not the element that raised the
                            // event. The width argument is not used by RepositionElement.
                            RepositionElement(element.Parent.Rect.Width, element.Parent);
                            //Add this parent element to the list to track when it has been repositioned
                            ModifiedElement.Add(element.Parent.ToString() + element.Parent.Rect.X);
                        }
                    }

                    #region Move learn Report Tool to the left if there is a Context Menu button present

                    // This check runs even after the mass-scheduling branch, but both compare
                    // against the same toolbar key, so at most one branch applies when the keys
                    // differ.
                    if (string.Compare(toolBar.Key, FramePatient.Toolbar_Key, true) == 0)
                    {
                        if (element.Parent != null && !ModifiedElement.Contains(element.Parent.ToString() + element.Parent.Rect.X))
                        {
                            RepositionElement(element.Parent.Rect.Width, element.Parent);
                            ModifiedElement.Add(element.Parent.ToString() + element.Parent.Rect.X);
                        }
                    }

                    #endregion
                }
            }

            /// <summary>
            /// Lets the default child element creation take place.
            /// </summary>
            /// <param name="parent">Parent Element</param>
            /// <returns>false, so the default creation is not bypassed</returns>
            public bool BeforeCreateChildElements(UIElement parent)
            {
                // Returning false lets the default child element creation run, so
                // AfterCreateChildElements always sees the built elements.
                return false;
            }

            /// <summary>
            /// Reposition toolbar tool element to the correct location
            /// </summary>
            /// <param name="aParentWidth"></param>
            /// <param name="aElementToReposition"></param>
            private void RepositionElement(double aParentWidth, UIElement aElementToReposition)
            {
                // The new left is the parent's right edge minus the element's own right edge, so
                // it is a mirror offset. Example: parent X=10, Width=200; element X=20, Width=50
                // gives 210 - 70 = 140. Only X changes; Y, Width and Height are kept.
                double newLeft = aElementToReposition.Parent.Rect.Width + aElementToReposition.Parent.Rect.X - (aElementToReposition.Rect.X + aElementToReposition.Rect.Width);
                aElementToReposition.Rect = new System.Drawing.Rectangle((int)newLeft, aElementToReposition.Rect.Y, aElementToReposition.Rect.Width, aElementToReposition.Rect.Height);
                // The key is recorded with the new X, so a later pass that sees the moved element
                // under this key leaves it alone.
                if (!ModifiedElement.Contains(aElementToReposition.ToString() + aElementToReposition.Rect.X))
                {
                    ModifiedElement.Add(aElementToReposition.ToString() + aElementToReposition.Rect.X);
                }
            }
        }
    }
}
