/*
 * Collects the ISaveable controls on a form so they can be validated, saved and marked clean as
 * one group, and forwards their DataChanged events through OnDataChanged. findSaveables must run
 * first: it empties the list, resets event registrations, listens for the form's Disposed event
 * and gathers the ISaveable controls other than the form itself. Save works through the items in
 * list order but holds back a ContextAwareReportViewer until the end, telling it whether a
 * ContextAwareSoundPlayer had changes. Each operation logs its start and elapsed milliseconds
 * through PerformanceLogger.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Velneto.LandeTor.UI.Main_Components.WorkItems;
using Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.Lib.util;
using System.Threading;
using System.Diagnostics;
using Velneto.LandeTor.Lib;

namespace Velneto.LandeTor.UI.Main_Components.Base
{
    public class SaveableList : List<ISaveable>
    {
        /// <summary>
        /// Raised with the originating saveable as sender whenever any item in the list reports
        /// DataChanged.
        /// </summary>
        public event EventHandler OnDataChanged;

        #region methods (7)

        // constructors (1)
        public SaveableList()
            : base()
        { }

        // methods (7)
        public void findSaveables(RISForm aForm)
        {
            // Performance logging 
            PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + Thread.CurrentThread.ManagedThreadId + " SaveableList findSaveables started");
            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();

            // Unregistration comes first, and the Disposed and per-item DataChanged handlers are
            // registered again afterwards.
            EventHelper.UnRegisterAllEvents(this);
            EventHelper.RegisterEvent(aForm, "Disposed", new EventHandler(aForm_Disposed));
            this.Clear();
            List<Control> controls = WorkItemHelper.findControlsOfType(aForm, typeof(ISaveable));

            // If the search result includes the form itself, it is removed so that only controls
            // on the form are collected.
            if (controls.Contains(aForm))
            {
                controls.Remove(aForm);
            }

            foreach (Control control in controls)
            {
                if (control is ISaveable)
                {
                    // Goes through this class's Add so that each control's DataChanged event is
                    // hooked up.
                    Add((ISaveable)control);
                }
            }

            // Performance logging
            PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + Thread.CurrentThread.ManagedThreadId + " SaveableList findSaveables finished and took: " +
                stopwatch.ElapsedMilliseconds);
            stopwatch.Stop();
            stopwatch = null;
        }

        /// <summary>
        /// On form disposal the list is emptied and its handlers released, so nothing is forwarded
        /// from that form's controls afterwards.
        /// </summary>
        private void aForm_Disposed(object sender, EventArgs e)
        {
            Clear();
            EventHelper.UnRegisterAllEvents(this);
            ControlHelper.DisposeEvent(OnDataChanged);
        }

        /// <summary>
        /// Hides List.Add; an item added through a List&lt;ISaveable&gt; reference does not go
        /// through this method and gets no DataChanged handler.
        /// </summary>
        public void Add(ISaveable aSaveable)
        {
            base.Add(aSaveable);
            EventHelper.RegisterEvent(aSaveable, "DataChanged", new EventHandler(aSaveable_DataChanged));
        }

        void aSaveable_DataChanged(object sender, EventArgs e)
        {
            // No subscribers means nothing to forward.
            if (OnDataChanged != null)
            {
                OnDataChanged(sender, e);
            }
        }

        /// <summary>
        /// Joins the messages of each saveable in list order; an empty result means every item
        /// passed.
        /// </summary>
        public virtual List<string> ValidateData()
        {
            // Performance logging
            PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + Thread.CurrentThread.ManagedThreadId + " SaveableList ValidateData started");
            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();

            // The finally block still writes the timing log if an item throws.
            try
            {
                List<string> messageList = new List<string>();
                List<string> messageSubList = null;
                foreach (ISaveable saveable in this)
                {
                    messageSubList = saveable.ValidateData();

                    if (messageSubList.Count > 0)
                    {
                        foreach (string message in messageSubList)
                        {
                            messageList.Add(message);
                        }
                    }
                }
                return messageList;
            }
            finally
            {
                // Performance logging
                PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + Thread.CurrentThread.ManagedThreadId + " SaveableList ValidateData finished and took: " +
                    stopwatch.ElapsedMilliseconds);
                stopwatch.Stop();
                stopwatch = null;
            }

        }

        public bool Save(DataSetContainer aDSC)
        {
            // Performance logging
            PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + Thread.CurrentThread.ManagedThreadId + " SaveableList Save started");
            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();

            try
            {
                // Save speech files last
                ISaveable speechViewer = null;
                bool savedSpeechData = false;
                bool bHasChanges = false;
                foreach (ISaveable saveable in this)
                {
                    // The viewer is skipped in the loop and saved after all other items.
                    if (saveable is ContextAwareReportViewer)
                    {
                        speechViewer = saveable;
                        continue;
                    }

                    // Detect whether or not speech data was saved so
                    // that any image associations that should be saved are
                    if (saveable is ContextAwareSoundPlayer)
                        savedSpeechData = saveable.HasChanges;

                    // Read before the item's Save call, so the return value reflects changes
                    // present on entry.
                    if (saveable.HasChanges)
                        bHasChanges = true;

                    // A false from any item throws, which stops the remaining items, including the
                    // held-back viewer; the finally block still logs.
                    if (!saveable.Save(aDSC)) throw new Exception("Save failed for " + saveable.GetType().Name);
                }
                // Example: with a viewer, a sound player that has changes and one other item in
                // the list, the player and the other item are saved first, then the viewer with
                // SavedSpeechData set to true.
                if (speechViewer != null)
                {
                    if (speechViewer.HasChanges)
                        bHasChanges = true;

                    (speechViewer as ContextAwareReportViewer).SavedSpeechData = savedSpeechData;
                    if (!speechViewer.Save(aDSC)) throw new Exception("Save failed for " + speechViewer.GetType().Name);
                }

                // Reports whether any item had changes, not whether saving worked; failures come
                // out as exceptions instead.
                return bHasChanges;
            }
            finally
            {
                // Performance logging
                PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + Thread.CurrentThread.ManagedThreadId + " SaveableList Save finished and took: " +
                    stopwatch.ElapsedMilliseconds);
                stopwatch.Stop();
                stopwatch = null;
            }
        }

        /// <summary>
        /// Clears HasChanges on every item without saving anything.
        /// </summary>
        public virtual void MarkClean()
        {
            // Performance logging
            PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + Thread.CurrentThread.ManagedThreadId + " SaveableList MarkClean started");
            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();

            foreach (ISaveable saveable in this)
            {
                saveable.HasChanges = false;
            }

            // Performance logging
            PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + Thread.CurrentThread.ManagedThreadId + " SaveableList MarkClean finished and took: " +
                stopwatch.ElapsedMilliseconds);
            stopwatch.Stop();
            stopwatch = null;
        }

        #endregion methods
    }
}
