/*
 * Opens a toolbox form, chosen by name from the factory, as a modal tool window centred on its
 * parent. Initialize reads the form name, loading mode and context-pull flag from the action
 * arguments, and DoAction applies them to the form before showing it. Only the parameterless
 * DoAction is supported. The other overloads throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.WorkList;
using Velneto.LandeTor.UI.Utils;


namespace Velneto.LandeTor.UI.Main_Components.RISShell.ShellActions
{
    class OpenBaseToolboxForm : IShellAction
    {
        #region private variables
        /// <summary>
        /// An empty string in these fields means the argument was not supplied, and DoAction leaves
        /// the matching form setting untouched.
        /// </summary>
        private string mFormName = string.Empty;
        private string mLoadingMode = string.Empty;
        private string mPullContextFromShell = string.Empty;
        #endregion private variables
        #region IShellAction Impls


        public void Initialize(Dictionary<string, string> aArgs)
        {
            if (aArgs.ContainsKey("FormName"))
            {
                mFormName = aArgs["FormName"];
            }
            if (aArgs.ContainsKey("LoadingMode"))
            {
                mLoadingMode = aArgs["LoadingMode"];
            }
            if (aArgs.ContainsKey("PullContextFromShell"))
            {
                mPullContextFromShell = aArgs["PullContextFromShell"];
            }
        }

        /// <summary>
        /// This overload, like the context and bool overloads below, is not supported and throws
        /// NotSupportedException.
        /// </summary>
        public void DoAction(List<RISContext> contexts)
        {
            throw new NotSupportedException();
        }

        public void DoAction()
        {

            // If no form name was supplied, the action does nothing.
            if (mFormName != string.Empty)
            {
                
                BaseToolboxForm lForm = BaseToolboxFormFactory.getForm(mFormName);
                lForm.FormBorderStyle = FormBorderStyle.SizableToolWindow;
                lForm.MinimizeBox = false;
                lForm.MaximizeBox = false;
                lForm.ControlBox = true;
                lForm.StartPosition = FormStartPosition.CenterParent;
                
                // If the factory returns a form that is already disposed, it is skipped without
                // any message.
                if (!lForm.IsDisposed)
                {
                    try
                    {
                        if (mLoadingMode != string.Empty)
                        {
                            // The loading mode is overwritten only when an argument was given, so
                            // otherwise the form keeps its own default.
                            lForm.LoadingMode = mLoadingMode;
                        }
                        if (mPullContextFromShell != string.Empty)
                        {
                            // The flag is compared without regard to case, so "true" and "True"
                            // both enable it. Any other non-empty value sets it to false.
                            lForm.PullContextFromShell = mPullContextFromShell.ToUpper() == "TRUE";
                        }

                        lForm.ShowDialog();
                    }
                    catch (Exception oExcep)
                    {
                        // This exact text is the WinForms error for calling ShowDialog on a
                        // disabled form, and here it is reported as a permissions problem. Any
                        // other error is shown with its raw message.
                        if (oExcep.Message == "Forms that are not enabled cannot be displayed as a modal dialog box. Set the form's enabled property to true before calling showDialog.")
                        {
                            Velneto.LandeTor.r2Common.Controls.MessageBoxCS.Show("You do not have permissions to view this screen.");  
                        }
                        else
                        {
                            MessageBox.Show(oExcep.Message);
                        }

                    }
                }
            }
        }

        public void DoAction(RISContext context)
        {
            throw new NotSupportedException();
        }

        public void DoAction(bool bDoGetData)
        {
            throw new NotSupportedException();
        }
        #endregion
    }
}
