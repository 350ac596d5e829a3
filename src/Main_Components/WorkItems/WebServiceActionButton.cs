using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.r2Common.ControlIntercept;

namespace Velneto.LandeTor.UI.Main_Components.WorkItems
{
    /// <summary>
    /// Action button that saves its form: a click raises PreValidate and PreAction, then calls
    /// the RISDataStore method named by WebServiceMethod through the parent form's Save with the
    /// form's DataSetContainer and ExtraSaveArgs, and raises OnAction only when the save
    /// succeeded.
    /// </summary>
    public class WebServiceActionButton : ActionButton
    {
        private string mWebServiceMethod = string.Empty;
        private bool mForceSave = false;
        private List<object> mExtraSaveArgs = new List<object>();

        /// <summary>
        /// Raised before PreAction; a handler may call AbortAction to stop the click.
        /// </summary>
        public event EventHandler PreValidate;

        public WebServiceActionButton()
            : base()
        {
        }

        /// <summary>
        /// Name of the RISDataStore method the save calls; empty means nothing is saved.
        /// </summary>
        [Browsable(true)]
        public string WebServiceMethod
        {
            get { return mWebServiceMethod; }
            set { mWebServiceMethod = value ?? string.Empty; }
        }

        /// <summary>
        /// Save even when the form reports no changes.
        /// </summary>
        [Browsable(true)]
        public bool ForceSave
        {
            get { return mForceSave; }
            set { mForceSave = value; }
        }

        /// <summary>
        /// Arguments passed to the web service method after the DataSetContainer. Never null.
        /// </summary>
        [Browsable(false)]
        public List<object> ExtraSaveArgs
        {
            get { return mExtraSaveArgs; }
            set { mExtraSaveArgs = value ?? new List<object>(); }
        }

        /// <summary>
        /// While the click runs, the form knows which web action it is processing.
        /// </summary>
        public override void DoClick(object sender, EventArgs e)
        {
            DataWindowViewers.ContextAwareForm form = ParentContextForm;
            if (form != null)
            {
                form.ActiveProcessingWebAction = this;
                form.IsActionButtonClicked = true;
            }
            try
            {
                base.DoClick(sender, e);
            }
            finally
            {
                if (form != null)
                {
                    form.ActiveProcessingWebAction = null;
                    form.IsActionButtonClicked = false;
                }
            }
        }

        public override void DoPreAction(object sender, EventArgs e)
        {
            if (PreValidate != null)
            {
                PreValidate(this, e);
            }
            // An abort during validation skips PreAction as well as the save.
            if (!mAbortAction)
            {
                base.DoPreAction(sender, e);
            }
        }

        public override void DoAction(object sender, EventArgs e)
        {
            Logger.Log(100959m);

            if (!mAbortAction)
            {
                mBlnActionSucceeded = false;
                if (ParentContextForm != null)
                {
                    try
                    {
                        MethodInfo mi = typeof(RISDataStore).GetMethod(WebServiceMethod);
                        if (mi != null)
                        {
                            mBlnActionSucceeded = ParentContextForm.Save(ParentContextForm.CurrentContext.DSC, mi, ForceSave, AsyncSave, ExtraSaveArgs.ToArray());
                        }
                        else
                        {
                            // No method named: nothing to save. An unknown name fails.
                            mBlnActionSucceeded = WebServiceMethod == string.Empty;
                        }
                    }
                    catch (AmbiguousMatchException ame)
                    {
                        Logger.Log(100528m, "R2UI - WebServiceActionButton: DoAction - Message:" + ame.Message);
                        Logger.Log(101566m, "R2UI - WebServiceActionButton: DoAction - Stack Trace:" + ame.StackTrace);
                        Velneto.LandeTor.r2Common.Controls.MessageBoxCS.Show(string.Format(GUIIntercept.ApplyTranslation("RISDataStore has more than one method called {0}"), WebServiceMethod), false);
                        mBlnActionSucceeded = false;
                    }
                }
                else
                {
                    mBlnActionSucceeded = true;
                }

                // A failed save does not raise OnAction, so the form stays as it is.
                if (!mBlnActionSucceeded)
                {
                    mAbortAction = true;
                }
            }
            else
            {
                mBlnActionSucceeded = false;
            }

            base.DoAction(sender, e);
        }
    }
}
