/*
 * A web service action button whose click looks up a RISDataStore method by the name in
 * WebServiceMethod and passes it to the parent context form's Save. The conference key, site
 * worklist key and MarkAsPresented go along with it. The base action runs only when that save
 * succeeds or no method name is set. mAbortAction is cleared at the end of every call, so an abort
 * affects only one click.
 */
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.DSDetails;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Utils;
using Velneto.LandeTor.r2Common.ControlIntercept;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Reflection.Emit;
using System.Windows.Forms;

namespace Velneto.LandeTor.UI.Main_Components.WorkItems
{
    public class WebServiceActionButtonPresentation : WebServiceActionButton
    {
        /// <summary>
        /// Sent as the third context element to the form's Save.
        /// </summary>
        bool mMarkAsPresented = false;

        public WebServiceActionButtonPresentation()
        {
            InitializeComponent();
        }

        public bool MarkAsPresented
        {
            get { return mMarkAsPresented; }
            set { mMarkAsPresented = value; }
        }

        public override void DoAction(object sender, EventArgs e)
        {
            // The form, when attached, is flagged as changed even when this click is aborted.
            if (ParentContextForm != null)
                ParentContextForm.HasChanges = true;

            Logger.Log(100959m);

            if (!mAbortAction)
            {   
                // The result is cleared so an earlier success cannot carry over. Without a parent
                // form it stays false and the base action is skipped.
                mBlnActionSucceeded = false;
                if (ParentContextForm != null)
                {
                    try
                    {
                        // GetMethod by name finds a public method and throws
                        // AmbiguousMatchException when overloads share that name.
                        MethodInfo mi = typeof(RISDataStore).GetMethod(WebServiceMethod);
                        if (mi != null)
                        {
                            /*
                             * The context elements passed to Save are the ConferenceKey, the SiteWorklistKey
                             * and the MarkAsPresented flag, in that order.
                             */
                            mBlnActionSucceeded = ParentContextForm.Save(ParentContextForm.CurrentContext.DSC, mi, ForceSave, AsyncSave, new Object[] { ParentContextForm.CurrentContext.ConferenceKey, ParentContextForm.CurrentContext.SiteWorklistKey, this.MarkAsPresented });
                        }
                        else
                        {
                            // An empty method name counts as success so the base action still
                            // runs. A name that matches no method counts as failure.
                            if (WebServiceMethod == "")
                                mBlnActionSucceeded = true; //If there's no method, don't bother.
                            else
                                mBlnActionSucceeded = false;
                        }
                    }
                    catch (AmbiguousMatchException ame)
                    {
                        Logger.Log(100528m, "R2UI - WebServiceActionButton: DoAction - Message:" + ame.Message);
                        Logger.Log(101566m, "R2UI - WebServiceActionButton: DoAction - Stack Trace:" + ame.StackTrace);
                        // The message is translated first, and then the method name is inserted.
                        Velneto.LandeTor.r2Common.Controls.MessageBoxCS.Show(string.Format(GUIIntercept.ApplyTranslation("RISDataStore has more than one method called {0}"), WebServiceMethod), false);
                        mBlnActionSucceeded = false;
                    }
                }
                if (mBlnActionSucceeded)
                {   
                    base.DoAction(sender, e);
                }
            }
            
            // Reset on every path, including aborted and failed clicks.
            mAbortAction = false;
        }

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
        }

        #endregion


    }
}
