/*
 * Hosts one data-window control (mDWCC) picked by name and passes load, save and validate calls
 * through to it. Setting DataWindowName clears the child controls and gets a CachableDWContainer
 * by type name. It adds that control and subscribes to its ChangesMade event, which sets the dirty
 * flag and raises DataChanged. LoadData turns a DataSetContainer into a flat list, adds the user
 * detail and clears the dirty flag. Save validates, copies the data sets back and raises
 * DataCommitted only when validation passes. Closing the enclosing RISForm, found through
 * ParentFinder, runs close(), which detaches the hosted control and disposes its leading children.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using System.Linq;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.Lib.Exceptions;
using Velneto.LandeTor.Lib;
using Velneto.LandeTor.r2Common;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Utils;
using r2Common;
using Velneto.LandeTor.r2Lib.util;
using Velneto.LandeTor.DataWindow.DataWindowBase;
using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls;
using Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.Datastore.WebReference;
using log4net;
using Infragistics.Win.UltraWinExplorerBar;

namespace Velneto.LandeTor.UI.Main_Components.WorkItems
{
    public class ContextAwareDWContainer : UserControl, ISaveable, ILoadable, IComponents
    {

        #region Constructors
        public ContextAwareDWContainer()
            : this(true)
        {
        }

        /// <summary>
        /// When aFindParent is true, a ParentFinder searches for the enclosing RISForm and reports
        /// it to wFinder_TargetParentFound. The finder is not kept in a field; that callback
        /// disposes it.
        /// </summary>
        public ContextAwareDWContainer(bool aFindParent)
        {
            InitializeComponent();

            // In the designer, construction stops here, so no logging, no Disposed hook, no parent
            // search and no styling of myTestBar take place.
            if (DesignTime.Check) return;

            Logger.Log(100912, "Loading Started:" + System.DateTime.Now.TimeOfDay);
            // The Disposed handler undoes this registration, the ChangesMade subscription and
            // every other event registered on this control through EventHelper.
            EventHelper.RegisterEvent(this, "Disposed", new System.EventHandler(this.DataWindowContainer_Disposed));

            if (aFindParent)
            {
                ParentFinder wFinder = new ParentFinder(this, typeof(RISForm), wFinder_TargetParentFound);
            }
            Logger.Log(100912, "Loading Finished:" + System.DateTime.Now.TimeOfDay);

            myTestBar.UseAppStyling = true;
            myTestBar.UseOsThemes = Infragistics.Win.DefaultableBoolean.False;
        }
        
        #endregion

        private string mDataWindowName = "";
        private bool mDataChanged = false;
        /// <summary>
        /// Static, so one value is shared by every instance. When it is non-empty and
        /// EnableDWContainerFromRisActionParameter is true, it replaces any name assigned to
        /// DataWindowName.
        /// </summary>
        public static string mRisActionDWContainerName = "";
        /// <summary>
        /// Null until DataWindowName finds a matching type, and null again after Dispose. Most
        /// members below return early while it is null.
        /// </summary>
        public CachableDWContainer mDWCC = null;
        public List<string> ReadOnlyDataSetNames = new List<string>();
        /// <summary>
        /// When false, HasChanges, ValidateData, Save, SaveNoValidation, LoadData and SetHasChanges
        /// return neutral results (false, an empty list, true, nothing) without touching the hosted
        /// control.
        /// </summary>
        public bool ISaveLoadValidateEtcActive = true;
        private UltraExplorerBar myTestBar = new UltraExplorerBar();
        public bool EnableDWContainerFromRisActionParameter = true;
        private System.ComponentModel.IContainer components = null;

        void DataWindowContainer_Disposed(object sender, EventArgs e)
        {
            Logger.Log(100913);
            if (mDWCC != null)
            {
                EventHelper.UnRegisterEvent(mDWCC as Control, "ChangesMade", new System.EventHandler(this.mDWCC_ChangesMade));
            }
            EventHelper.UnRegisterAllEvents(this);
        }

        #region Parent Form
        /// <summary>
        /// The setter keeps no reference to the form. It only subscribes to AfterFormClosing, so
        /// that closing the form runs close().
        /// </summary>
        public RISForm ParentRISForm
        {
            set
            {
                EventHelper.RegisterEvent(value, "AfterFormClosing", new EventHandler(value_AfterFormClosing));
            }
        }

        void value_AfterFormClosing(object sender, EventArgs e)
        {
            // Passes null event args; wForm_FormClosed does not read them.
            wForm_FormClosed(sender, null);
        }


        private void wFinder_TargetParentFound(Object sender, EventArgs e)
        {

            Logger.Log(100918);
            ParentFinder wFinder = (ParentFinder)sender;
            // The handler is removed before the cast and dispose, so this callback does not run
            // again for this finder.
            EventHelper.UnRegisterEvent(wFinder, "TargetParentFound", new System.EventHandler(this.wFinder_TargetParentFound));
            ParentRISForm = (RISForm)(wFinder.Found);
            wFinder.Dispose();
        }
        #endregion

        public void close()
        {
            Logger.Log(100909);
            if (mDWCC != null)
            {
                EventHelper.UnRegisterEvent(mDWCC as Control, "ChangesMade", new System.EventHandler(this.mDWCC_ChangesMade));
                if (Controls.Contains(mDWCC))
                {
                    // A temporary TextBox is added and focused so that focus leaves the controls
                    // inside mDWCC before they are removed. The TextBox stays in Controls
                    // afterwards.
                    TextBox tb = new TextBox();
                    Controls.Add(tb);
                    tb.Focus();
                    tb.Select();

                    // Combobox messages stay suppressed during the removal, and the finally block
                    // turns them back on even if a removal throws.
                    Combobox.SupressMessagesOnDWCRemoval = true;
                    try
                    {
                        if (UserPreferenceContainer.getInstance().RightToLeftSetting)
                        {
                            mDWCC.RightToLeft = RightToLeft;
                        }

                        Controls.Remove(mDWCC);
                        // Always takes index 0 and stops at the first child that is a DWContainer.
                        // For example, children [Label, Panel, DWContainer, Button] lose Label and
                        // Panel, while the DWContainer and Button stay inside mDWCC.
                        while (mDWCC.Controls.Count > 0 && !(mDWCC.Controls[0] is DWContainer))
                        {
                            Control uc = mDWCC.Controls[0];
                            mDWCC.Controls.RemoveAt(0);

                            // A failure while disposing one child is only written to debug output,
                            // and the loop goes on with the next child.
                            try
                            {
                                uc.Dispose();
                            }
                            catch (Exception e)
                            {
                                VSDebug.WriteLine("Problem with ContextAwareDW Close Memory cleanup " + e.Message);
                            }
                        }
                    }
                    finally
                    {
                        Combobox.SupressMessagesOnDWCRemoval = false;
                    }
                }
            }
        }

        void wForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            Logger.Log(100910);
            close();
        }


        public string DataWindowName
        {
            get { return mDataWindowName; }
            set
            {
                // An empty name, or the name already set, changes nothing. Reassigning the same
                // name therefore does not reload the control.
                if (value != "" && value != mDataWindowName)
                {
                    mDataWindowName = value;
                    if (!DesignTime.Check)
                    {
                        if (mDWCC != null)
                        {
                            if (Controls.Contains(mDWCC))
                            {
                                // mDWCC is taken out first so that the clear-with-dispose on the
                                // next line does not reach it. The instance may belong to the
                                // CachableDWContainer cache.
                                Controls.Remove(mDWCC);
                            }
                        }
                        ControlHelper.ClearControlsWithDispose(Controls);
                        // The override is stored into mDataWindowName, so the getter then returns
                        // the override name rather than the value that was assigned.
                        if (mRisActionDWContainerName != "" && mRisActionDWContainerName != null && EnableDWContainerFromRisActionParameter == true)
                        {
                            mDataWindowName = mRisActionDWContainerName;
                        }
                        // The type name is built from the name. For example, "Orders" becomes
                        // "DataWindow.dwc.Orders", looked up in DataWindow.dll. If nothing is
                        // found, the container stays empty and mDWCC is null.
                        mDWCC = CachableDWContainer.GetInstance("DataWindow.dll", "DataWindow.dwc." + mDataWindowName);

                        if (mDWCC != null)
                        {
                            mDWCC.SetBgColours(ColourManager.getInstance().BackColour, ColourManager.getInstance().BackColour2);
                            Controls.Add(mDWCC);
                            EventHelper.RegisterEvent(mDWCC as Control, "ChangesMade", new System.EventHandler(this.mDWCC_ChangesMade));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets the local dirty flag and then forwards the hosted control as sender, not this
        /// container.
        /// </summary>
        private void mDWCC_ChangesMade(object sender, EventArgs e)
        {
            mDataChanged = true;

            if (DataChanged != null)
            {
                DataChanged(sender, e);
            }
        }

        /// <summary>
        /// Added so those deriving from this base class do not have to have a reference to datastore
        /// </summary>
        /// <param name="aPatientDSC"></param>
        /// <returns></returns>
        public static ArrayList convertDSCtoArrayList(DataSetContainer aPatientDSC)
        {
            Logger.Log(100911);
            ArrayList retValue = aPatientDSC.toDataSetArrayList();
            return retValue;
        }

        public event EventHandler DataChanged;

        public event EventHandler DataCommitted;

        #region ISaveable Members

        /// <summary>
        /// Returns false while the gate flag is off, even when the flag is set. The setter writes
        /// the flag regardless of the gate.
        /// </summary>
        public bool HasChanges
        {
            get
            {
                if (!ISaveLoadValidateEtcActive)
                {
                    return false;
                }

                return mDataChanged;
            }
            set
            {
                mDataChanged = value;
            }
        }

        /// <summary>
        /// Call DataWindowValidateData 
        /// </summary>
        /// <returns>Error Text</returns>
        public List<string> ValidateData()
        {
            PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + Thread.CurrentThread.ManagedThreadId + " ContextAwareDWContainer ValidateData started");
            System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
            sw.Start();
            try
            {
                List<string> retValue = new List<string>();
                if (!ISaveLoadValidateEtcActive)
                {
                    return retValue;
                }

                // DataWindowValidateData returns true when the data is valid, so a true result
                // adds no message. A null mDWCC also counts as valid. The list holds at most one
                // translated message.
                bool hasInvalidData = mDWCC == null ? true : mDWCC.DataWindowValidateData();
                if (!hasInvalidData)
                {
                    retValue.Add(GUIIntercept.ApplyTranslation("Please fill in all required fields"));
                }
                return retValue;
            }
            finally
            {
                // The elapsed time is read before Stop, which still gives the full duration
                // because the log call happens after the try body ends.
                PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + Thread.CurrentThread.ManagedThreadId + " ContextAwareDWContainer ValidateData finished and took: " + sw.ElapsedMilliseconds);
                sw.Stop();
                sw = null;
            }
 
        }

        /// <summary>
        /// Clears DW Controls
        /// </summary>
        public void ClearDWControls()
        {
            if (mDWCC != null)
            {
                mDWCC.ClearDWControls();
    	    }
        }

        /// <summary>
        /// Call DataWindowGetDataSets
        /// </summary>
        /// <param name="aDSC">Receives the data sets of the data window</param>
        /// <returns></returns>
        public bool Save(DataSetContainer aDSC)
        {

            PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + Thread.CurrentThread.ManagedThreadId + " ContextAwareDWContainer Save started");
            System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
            sw.Start();
            try
            {

                if (!ISaveLoadValidateEtcActive)
                {
                    return true;
                }

                Logger.Log(100916);
                // With no hosted control, this reports success and leaves aDSC untouched.
                if (null == mDWCC) return true;
                bool validationRet = mDWCC.DataWindowValidateData();
                // The data sets are copied into aDSC even when validation failed, so the caller
                // receives the current data either way. Only the return value and DataCommitted
                // depend on validationRet.
                ICollection dataSets = mDWCC.DataWindowGetDataSets();
                aDSC.PopulateFromArrayList(dataSets);

                if (validationRet)
                {
                    if (DataCommitted != null)
                    {
                        // Raised with this as sender and null event args.
                        DataCommitted(this, null);
                    }
                }


                return validationRet;
            }
            finally
            {
                PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + Thread.CurrentThread.ManagedThreadId + " ContextAwareDWContainer Save finished and took: " + sw.ElapsedMilliseconds);
                sw.Stop();
                sw = null;
            }

        }

        /// <summary>
        /// Call DataWindowGetDataSets
        /// </summary>
        /// <param name="aDSC">Receives the data sets of the data window</param>
        /// <returns></returns>
        public bool SaveNoValidation(DataSetContainer aDSC)
        {
            if (!ISaveLoadValidateEtcActive)
            {
                return true;
            }

            Logger.Log(100916);

            // Same copy as Save without the validation call. Once past the gate and null check,
            // this always returns true and never raises DataCommitted.
            if (null == mDWCC) return true;
            ICollection dataSets = mDWCC.DataWindowGetDataSets();
            aDSC.PopulateFromArrayList(dataSets);

            return true;
        }


        /// <summary>
        /// Calls DataWindowLoadData
        /// </summary>
        /// <param name="aDSC"></param>
        public void LoadData(DataSetContainer aDSC)
        {
            PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + Thread.CurrentThread.ManagedThreadId + " ContextAwareDWContainer LoadData started");
            System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
            sw.Start();
            try{
                if (!ISaveLoadValidateEtcActive)
                {
                    return;
                }

                Logger.Log(100914);
                if (null == mDWCC)
                {
                    return;
                }

                // A null container is passed to the hosted control as null. Docking, the read-only
                // setting and the dirty-flag reset are all skipped in that case.
                if (aDSC == null)
                {
                    mDWCC.DataWindowLoadData(null);
                    return;
                }
                mDWCC.Dock = DockStyle.Fill;
                ArrayList flatList = convertDSCtoArrayList(aDSC);
                if (flatList != null)
                {
                    // The current user detail is appended as the last element, after the data sets
                    // produced by the container.
                    flatList.Add(UserContext.getInstance().userDetail);
                    mDWCC.DataWindowLoadData(flatList);
                    // Read-only state and a cleared dirty flag are applied only after the data is
                    // loaded, so a freshly loaded window reports no changes.
                    mDWCC.ReadOnly = aDSC.ReadOnly;
                    mDataChanged = false;
                }
                else
                {
                    // A null list leaves the hosted control and the dirty flag unchanged; only a
                    // debug message is written.
                    VSDebug.WriteLine("Unable to load patient data into array.");
                }
            }
            finally
            {
                PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + Thread.CurrentThread.ManagedThreadId + " ContextAwareDWContainer LoadData finished and took: " + sw.ElapsedMilliseconds);
                sw.Stop();
                sw = null;
            }

        }

        internal void SetHasChanges(bool p)
        {
            if (!ISaveLoadValidateEtcActive)
            {
                return;
            }
            Logger.Log(100917);
            // When no control is hosted, the local flag is also left unchanged, so HasChanges
            // keeps its old value.
            if (mDWCC != null)
            {
                mDataChanged = p;
                mDWCC.SetHasChanges(p);
            }
        }

        internal void SetReadonly(List<string> dataSetNames)
        {
            // Replaces the hosted control's list. This container's own ReadOnlyDataSetNames field
            // is not touched.
            mDWCC.ReadOnlyDataSetNames = dataSetNames;
        }

        public void UnRegisterDWTabs_Load()
        {
            mDWCC.UnRegisterDWTabs_Load();
        }

        #endregion

        public System.ComponentModel.IContainer Components
        {
            get { return components; }
        }

        protected override void Dispose(bool disposing)
        {
            Logger.Log(100908);
            if (mDWCC != null)
            {
                if (Controls.Contains(mDWCC))
                {
                    Controls.Remove(mDWCC);
                }
                // Cached instances are only detached so that GetInstance can hand them out again.
                // Uncached instances are cleared and disposed here.
                if (!CachableDWContainer.IsCached(mDWCC))
                {
                    mDWCC.ClearDWControls();
                    mDWCC.Dispose();
                }
            }
            // The reference is dropped in both cases. Members that check for null then treat this
            // container as empty.
            mDWCC = null;
            // Disposed regardless of the disposing argument, unlike components.
            myTestBar.Dispose();
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Runs before the design-time check in the constructor, so the designer also sees this
        /// fixed size and the disabled auto-scaling.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Name = "DataWindowContainer";
            this.Size = new System.Drawing.Size(351, 163);
            this.ResumeLayout(false);
        }
    }
}
