/*
 * Wraps an ISaveable target so a form or control can stand in for it. Setting Target hands the
 * object to the ALoadableProxy base as well, and subscribes to the target's DataChanged and
 * DataCommitted events so they are raised again from this proxy with the target as sender.
 * HasChanges, ValidateData and Save pass through to the target. ValidateData and Save also write
 * start and finish entries to the performance log, with the managed thread id and the elapsed
 * milliseconds. Target must be set before ValidateData or Save is called, since both call the
 * target directly.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.UI.Main_Components.WorkItems;
using Velneto.LandeTor.Datastore.WebReference;

namespace Velneto.LandeTor.UI.Main_Components.Base {
    public class ASaveableProxy : ALoadableProxy, ISaveable, ILoadable {
        #region Member Variables
        /// <summary>
        /// Kept alongside base.Target so the ISaveable members can be reached without a cast; it
        /// changes only through the Target setter.
        /// </summary>
        private ISaveable mTarget = null;
        private System.ComponentModel.IContainer components = null;
        #endregion

        #region Properties
        [System.ComponentModel.Browsable(false)]
        public ISaveable Target {
            get {
                return mTarget;
            }

            set {
                // A null value is ignored, so the previous target and its event subscriptions stay
                // in place.
                if (value != null) {
                    mTarget = value;
                    base.Target = value;
                    // The events are looked up by name through EventHelper; the two handlers below
                    // raise them again from this proxy.
                    EventHelper.RegisterEvent(mTarget, "DataChanged", new EventHandler(mTarget_DataChanged));
                    EventHelper.RegisterEvent(mTarget, "DataCommitted", new EventHandler(mTarget_DataCommitted));
                }


            }
        }
        #endregion

        #region Events
        void mTarget_DataCommitted(object sender, EventArgs e) {
            if (DataCommitted != null) {
                // The sender passed on is the target, not this proxy, so listeners see the object
                // that actually changed.
                DataCommitted(sender, e);
            }
        }

        void mTarget_DataChanged(object sender, EventArgs e) {
            if (DataChanged != null) {
                DataChanged(sender, e);
            }
        }

        public event EventHandler DataChanged;

        public event EventHandler DataCommitted;
        #endregion

        #region Implement ISaveable
        [System.ComponentModel.Browsable(false)]
        public virtual bool HasChanges {
            get {
                // With no target there is nothing to track, so the proxy reports no changes and
                // ignores writes.
                if (mTarget != null) {
                    return mTarget.HasChanges;
                }
                return false;
            }

            set {
                if (mTarget != null)
                    mTarget.HasChanges = value;
            }
        }

        public virtual List<String> ValidateData() {
            Velneto.LandeTor.Lib.PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + System.Threading.Thread.CurrentThread.ManagedThreadId + " ASaveableProxy ValidateData started");
            System.Diagnostics.Stopwatch s = new System.Diagnostics.Stopwatch();
            s.Start();
            try {
                return mTarget.ValidateData();
            } finally {
                // The finish entry is written in finally, so it is logged with the elapsed time
                // even when the target's call throws; the time is read before the stopwatch is
                // stopped.
                Velneto.LandeTor.Lib.PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + System.Threading.Thread.CurrentThread.ManagedThreadId + " ASaveableProxy ValidateData finished and took: " + s.ElapsedMilliseconds);
                s.Stop();
                s = null;
            }
        }

        public virtual bool Save(DataSetContainer aDSC) {
            Velneto.LandeTor.Lib.PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + System.Threading.Thread.CurrentThread.ManagedThreadId + " ASaveableProxy Save started");
            System.Diagnostics.Stopwatch s = new System.Diagnostics.Stopwatch();
            s.Start();
            try {
                return mTarget.Save(aDSC);
            } finally {
                Velneto.LandeTor.Lib.PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + System.Threading.Thread.CurrentThread.ManagedThreadId + " ASaveableProxy Save finished and took: " + s.ElapsedMilliseconds);
                s.Stop();
                s = null;
            }
        }
        #endregion

        #region CTOR

        public ASaveableProxy() {
            InitializeComponent();
        }
        #endregion


        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
        }
    }
}
