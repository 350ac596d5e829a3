using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.Lib;
using Velneto.LandeTor.UI.Main_Components.WorkItems;
using Owf.Controls;

namespace Velneto.LandeTor.UI.Main_Components.Base
{
    public class LoadableList : List<ILoadable>
    {
        public LoadableList() : base() { }

        /// <summary>
        /// Rebuilds the list from scratch for the form, so earlier entries are dropped.
        /// </summary>
        public void findLoadables(RISForm aForm)
        {
            this.Clear();
            
            // in promoting a local form to a MDI it's being kept in memory (should be;falling off the workspace stack)
            // MDI is torn down but memory still has it
            // re-promote is re-adding the controls but stepping on the loadables - 
            //    it's not resetting the SaveableList and LoadableLIsts ( or only setting LoadableList )
            //    so it's upping all the counts and events are going to the wrong 'controls' causing all sorts of odd behavior.
            //    plus when you first fire this up you have nothing in the list when you do you must remove the handle first
            //    for now only happens on promote basic local to an MDI & "stay on top" forms ( which are intended to stay on top
            //    of where it originated only )

            aForm.Disposed -= new EventHandler(this.aForm_Disposed);
            // Removing the handler before adding it keeps exactly one subscription when the same
            // form is scanned again.
            aForm.Disposed += new EventHandler(this.aForm_Disposed);
            System.Collections.Generic.List<Control> tControls = WorkItemHelper.findControlsOfType(aForm, typeof(ILoadable));

            foreach(Control tControl in tControls)
            {
                // Only controls that implement ILoadable are added.
                if (tControl is ILoadable)
                    this.Add((ILoadable)tControl);
            }
        }

        /// <summary>
        /// Empties the list when the form goes away so no loaded controls are kept after disposal.
        /// </summary>
        private void aForm_Disposed(object sender, EventArgs e)
        {
            this.Clear();
        }

        // made function for debugging purposes - preperatory for building a progress part and putting loadables and
        // loadable_ context aware means things hit the datastore thread sequentially instead of spawning all at once
        public void loadData(DataSetContainer aDSC)
        {
            var loadStopWatch = new Stopwatch();
            //A single RISForm can contain more than one 'RoomContext Aware' control.
            ContextAwareReportViewer reportViewerLoadable = null;
            ContextAwareSoundPlayer soundPlayerLoadable = null;
            PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + Thread.CurrentThread.ManagedThreadId + " LoadableList loadData started");
            loadStopWatch.Start();

            try
            {
                foreach (ILoadable le in this)
                {
                    //Abort the load process if the system decides it needs to.
                    if (le is ContextAwareUserControl && ((ContextAwareUserControl)le).ParentContextForm.AbortLoad == true)
                    {
                        break;
                    }

                    // Set read only as soon as information is available to determine that.
                    if (le is ContextAwareDWContainer && aDSC != null)
                    {
                        if (aDSC.ReadOnly == true)
                        {
                            if (((ContextAwareDWContainer)le).mDWCC != null)
                                ((ContextAwareDWContainer)le).mDWCC.ReadOnly = true;
                        }
                    }

                    // The report viewer is held back and loaded after everything else; if several
                    // are present only the last one found is loaded.
                    if (le is ContextAwareReportViewer)
                    {
                        reportViewerLoadable = (ContextAwareReportViewer)le;
                        continue;
                    }

                    // The sound player is likewise deferred, and only the last one found is
                    // loaded.
                    if (le is ContextAwareSoundPlayer)
                    {
                        soundPlayerLoadable = (ContextAwareSoundPlayer)le;
                        continue;
                    }

                    le.LoadData(aDSC);

                    // Set read only again, but this time from the commands, just in case commands were executed after the 
                    // local read only check above.
                    if (le is ContextAwareDWContainer && aDSC != null)
                    {
                        if (aDSC.ReadOnly == true)
                        {
                            if (((ContextAwareDWContainer)le).mDWCC != null)
                                ((ContextAwareDWContainer)le).mDWCC.ReadOnly = true;
                        }
                    }
                }

                //fire off the reporting 'LoadData' call after the commands have loaded their datasets.
                if (reportViewerLoadable != null && ((ContextAwareReportViewer)reportViewerLoadable).ParentContextForm.AbortLoad != true)
                {
                    ((ContextAwareReportViewer)reportViewerLoadable).LoadData(aDSC);
                }
                // Sound loads after the report viewer, and is skipped if an abort was requested in
                // the meantime.
                if (soundPlayerLoadable != null && ((ContextAwareSoundPlayer)soundPlayerLoadable).ParentContextForm.AbortLoad != true)
                {
                    ((ContextAwareSoundPlayer)soundPlayerLoadable).LoadData(aDSC);
                }
                // Marks every container unchanged, so values set by loading are not seen as user
                // edits; this assumes each ContextAwareDWContainer also implements ISaveable.
                foreach (ILoadable le in this)
                {
                    if (le is ContextAwareDWContainer)
                        ((ISaveable)le).HasChanges = false;
                }
            }
            finally
            {
                // Logs the elapsed time even when the load throws or is aborted.
                PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + Thread.CurrentThread.ManagedThreadId + " LoadableList loadData finished and took: " + loadStopWatch.ElapsedMilliseconds);
                loadStopWatch.Stop();
                loadStopWatch = null;
            }
        }
    }

}
