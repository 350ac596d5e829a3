using System;
using System.Drawing;
using System.ComponentModel;
using System.Collections;
using System.Windows.Forms;
using System.Data;
using Velneto.LandeTor.Lib.LogWriter;
using Velneto.LandeTor.DataWindow.DataWindowBase;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.Datastore;
using WebReference = Velneto.LandeTor.Datastore.WebReference;


namespace Velneto.LandeTor.UI.Main_Components.PatientIdentificationNS
{
    /// <summary>
    /// This class is used to handle patient identification data in Velneto RIS view.
    /// It takes the array list and initializes the Datawindow.
    /// </summary>
    public class PatientIdentification : System.Windows.Forms.UserControl
    {
        public static readonly log4net.ILog patientIdentificationLogger = LogManager.GetCachedLogger("r2ui.PatientIdentification");
        private Velneto.LandeTor.DataWindow.DataWindowBase.DataWindow dwPatientIdentification;

        /// <summary>
        /// Raise this event when the customized internal size of this user control is changed.
        /// </summary>
        public event EventHandler InternalSizeChanged;

        //Represent the Last Maximum Height reported by the datawindow control
        private int mLastDWHeight = int.MinValue;

        /// <summary>
        /// This constructor takes 1 param viz the array list object which consists of the Patient Identification data
        /// </summary>
        /// <param name="arrData">System.Collections.ArrayList arrData</param>
        public PatientIdentification(ArrayList arrData)
        {


            // A null result is treated as fatal: the panel cannot work without its datawindow, so
            // construction throws instead of returning an empty control.
            this.dwPatientIdentification = CachableDWContainer.CreateSingleDWInstance("DataWindow.dll", "DataWindow.dw.PatientIdentification");

            if (this.dwPatientIdentification == null)
            {
                if (patientIdentificationLogger.IsErrorEnabled)
                    patientIdentificationLogger.Error(String.Format("LoadAndRegisterPatientIdentificationToChanges() - " + "Could not initialize the Patient Identification DataWindow."));
                throw new Exception("Could not initialize the Patient Identification DataWindow.");
            }



            this.dwPatientIdentification.InternalControlSizeChanged += new EventHandler(this.DwPatientIdentification_InternalControlSizeChanged);

            // Data is loaded before ReadOnly is set, so the loaded values are in place when the
            // configured read-only state is applied.
            this.RefreshPatientIdentificationData(arrData);
            this.dwPatientIdentification.ReadOnly = GUIConfiguration.getInstance().IsPatientIdentificationReadOnly;


            this.dwPatientIdentification.Dock = DockStyle.Fill;

            // The panel takes its starting size from the datawindow before being added, so the
            // host lays it out at the datawindow's design size until the first size event.
            this.Size = this.dwPatientIdentification.Size;

            this.Controls.Add(this.dwPatientIdentification);


        }

        /// <summary>
        /// Raised when someone change the internal size of the internal datawindow.
        /// Consequently change the size of this user control and raise the InternalSizeChanged event.
        /// </summary>
        /// <param name="sender">The datawindow which raised the event.</param>
        /// <param name="e">e</param>
        private void DwPatientIdentification_InternalControlSizeChanged(object sender, EventArgs e)
        {
            if (patientIdentificationLogger.IsDebugEnabled)
                patientIdentificationLogger.Debug(string.Format("DwPatientIdentification_InternalControlSizeChanged Started for sender = {0}", ((Control)sender).Name));

            //First Calculate the max Height among all the controls of the datawindow
            int dwHeight = this.CalculateMaxDWHeight();

            if (patientIdentificationLogger.IsDebugEnabled)
                patientIdentificationLogger.Debug(string.Format("dwHeight = {0}, mLastDWHeight = {1}", dwHeight, this.mLastDWHeight));

            // Acts as a guard against repeated size events: layout changes raise
            // InternalControlSizeChanged again, and returning on an unchanged height stops the
            // resize from looping and keeps InternalSizeChanged to one event per real height
            // change.
            if (dwHeight == this.mLastDWHeight)
            {
                //No need to do further processing here
                return;
            }

            this.mLastDWHeight = dwHeight;

            // Both docks are cleared first so the explicit size below is not overridden by Fill
            // layout; the datawindow is docked to Fill again once the new height is applied.
            this.dwPatientIdentification.Dock = DockStyle.None;
            this.Dock = DockStyle.None;
            this.dwPatientIdentification.AutoScroll = false;

            // Only the height follows the content; the width stays as it is. For example, if the
            // lowest control sits at Y = 180 with Height 24, the datawindow becomes 204 high.
            this.dwPatientIdentification.Size = new Size(this.dwPatientIdentification.Width, dwHeight);
            this.Size = this.dwPatientIdentification.Size;

            this.dwPatientIdentification.Dock = DockStyle.Fill;

            if (patientIdentificationLogger.IsDebugEnabled)
                patientIdentificationLogger.Debug(string.Format("this.Size = {0}, dwPatientIdentification.Size = {1}", this.Size.ToString(), this.dwPatientIdentification.Size.ToString()));

            if (this.InternalSizeChanged != null)
            {
                //Raised if someone is subscribed for the event
                this.InternalSizeChanged(this, new EventArgs());
            }

            if (patientIdentificationLogger.IsDebugEnabled)
                patientIdentificationLogger.Debug(string.Format("DwPatientIdentification_InternalControlSizeChanged Ended for sender = {0}", ((Control)sender).Name));
        }

        /// <summary>
        /// This calculates the max Height of all the controls.
        /// </summary>
        /// <returns>Maximum Height</returns>
        private int CalculateMaxDWHeight()
        {
            if (patientIdentificationLogger.IsDebugEnabled)
                patientIdentificationLogger.Debug("CalculateMaxDWHeight Started.");

            // Starts at int.MinValue, so a datawindow with no child controls returns int.MinValue
            // rather than zero, and callers size the panel from that value.
            int maxHeight = int.MinValue;

            foreach (Control control in this.dwPatientIdentification.Controls)
            {
                // The height needed is the bottom edge of the lowest control (Y plus Height), not
                // the height of the tallest control.
                if ((control.Location.Y + control.Size.Height) > maxHeight)
                {
                    maxHeight = control.Location.Y + control.Size.Height;
                    if (patientIdentificationLogger.IsDebugEnabled)
                        patientIdentificationLogger.Debug(string.Format("CalculateMaxDWHeight local MaxHeight Detected for control = {0} with maxHeight = {1}", control.Name, maxHeight));
                }
            }

            if (patientIdentificationLogger.IsDebugEnabled)
                patientIdentificationLogger.Debug(string.Format("CalculateMaxDWHeight Ended with maxHeight = {0}", maxHeight));

            return maxHeight;
        }

        /// <summary>
        /// This method loads the given patient identification data into the datawindow.
        /// </summary>
        /// <param name="arrData">System.Collections.ArrayList arrData</param>
        public void RefreshPatientIdentificationData(ArrayList arrData)
        {
            // ResetControlsFlag is set before every LoadData call with new data, so each load of a
            // new list starts from a reset of the datawindow's controls.
            this.dwPatientIdentification.ResetControlsFlag = true;
            this.dwPatientIdentification.LoadData(arrData);
        }

        /// <summary>
        /// This method will refresh the patient identification data control.
        /// </summary>
        public void RefreshPatientIdentificationData()
        {
            if (patientIdentificationLogger.IsDebugEnabled)
                patientIdentificationLogger.Debug("RefreshPatientIdentificationData() started");
            this.dwPatientIdentification.LoadData();

            if (patientIdentificationLogger.IsDebugEnabled)
                patientIdentificationLogger.Debug("RefreshPatientIdentificationData() ended");
        }

        /// <summary>
        /// Reports whether a change belongs to the patient details. A DataTable counts when a
        /// PatientDetail dataset holds a table with the same name. A Control counts when its
        /// mapping names the PatientDetail dataset, compared without regard to case. Null, a
        /// Control without a mapping, or any other type gives false.
        /// </summary>
        public static bool HasPatientDetailDataChanged(object changedObject, FieldMapping mapping)
        {
            if (patientIdentificationLogger.IsDebugEnabled)
                patientIdentificationLogger.Debug("HasPatientDetailDataChanged() started");
            if (changedObject == null)
            {
                return false;
            }
            else if (changedObject is DataTable)
            {
                DataTable dt = changedObject as DataTable;
                if (patientIdentificationLogger.IsDebugEnabled)
                    patientIdentificationLogger.Debug(string.Format("HasPatientDetailDataChanged() dt.TableName = {0}", dt.TableName));
                WebReference.PatientDetail refPatDetail = new WebReference.PatientDetail();
                // A new PatientDetail instance is built only to read its table names; it is not
                // filled with data.
                return refPatDetail.Tables.Contains(dt.TableName);
            }
            else if (changedObject is Control && mapping != null)
            {
                Control ctr = changedObject as Control;
                WebReference.PatientDetail refPatDetail = new WebReference.PatientDetail();
                if (patientIdentificationLogger.IsDebugEnabled)
                    patientIdentificationLogger.Debug(string.Format("HasPatientDetailDataChanged() ctr.Name = {0}, mapping.DataSet = {1} ", ctr.Name, mapping.DataSet));
                // Both names are upper-cased before comparing, so "patientdetail" and
                // "PatientDetail" match; mapping.DataSet must not be null here.
                return refPatDetail.DataSetName.ToUpper().Equals(mapping.DataSet.ToUpper());
            }
            else
            {
                if (patientIdentificationLogger.IsDebugEnabled)
                    patientIdentificationLogger.Debug("HasPatientDetailDataChanged() ended with FALSE.");
                return false;
            }
        }

    }
}
