using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.Logging;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers
{
    /// <summary>
    /// Allows to quickly test DataWindows streaming modes
    /// </summary>
    public partial class QaForm : ContextAwareForm
    {
        /// <summary>
        /// QA-only form for viewing any data window against a chosen web method and context member.
        /// </summary>
        public static readonly string FactoryIdentifier = "QaForm";

        /// <summary>
        /// QaForm constructor
        /// </summary>
        public QaForm() : base(true)
        {
            // Paired with the log in QaForm_Load to time form start-up.
            Logger.Log(100627, "Loading Started:" + DateTime.Now.TimeOfDay);
            InitializeComponent();

            //block the patiend id browser because we want all data windows available
            allowPatientIdentification = false;

            this.cboWebMethod.Items.Add("generatePatientDSC");
            this.cboWebMethod.Items.Add("getDictationAndReport");
            this.cboWebMethod.Items.Add("getOrderDetail");
            this.cboWebMethod.Items.Add("getPatientDetails");
            this.cboWebMethod.Items.Add("getSPSDetails");

            this.cboContextMember.Items.Add("AccessionNumber");
            this.cboContextMember.Items.Add("BirthDate");
            this.cboContextMember.Items.Add("ContrastAllergy");
            this.cboContextMember.Items.Add("LaytexAllergy");
            this.cboContextMember.Items.Add("OrderID");
            this.cboContextMember.Items.Add("PatientFullName");
            this.cboContextMember.Items.Add("PatientID");
            this.cboContextMember.Items.Add("PatientPK");
            this.cboContextMember.Items.Add("RequestedProcID");
            this.cboContextMember.Items.Add("VisitID");

            // Populate combo-box with container names.
            foreach (string str in DataWindow.DataWindowBase.CachableDWContainer.GetDataWindowContainerNames("DataWindow.dll"))
            {
                this.cbxContainer.Items.Add((object)str);
            }
            // As a drop-down list, Text can only be one of the listed names, so SaveSelection
            // stores a valid container.
            cbxContainer.DropDownStyle = ComboBoxStyle.DropDownList;

            //load the previously saved configuration. if not found, use the first option.
            LoadPrevSelections();
        }

        private void QaForm_Load(object sender, EventArgs e)
        {
            Logger.Log(100627, "Loading Finished:" + DateTime.Now.TimeOfDay);
        }

        private void btnChange_Click(object sender, EventArgs e)
        {
            Logger.Log(100628);

            // getData reads these values, so they must be assigned before it runs.
            WebServiceMethod = this.cboWebMethod.Text;
            ContextMember = this.cboContextMember.Text;
            this.dataWindowContainer1.DataWindowName = this.cbxContainer.Text;

            getData();
        }

        private void cbxContainer_SelectedIndexChanged(object sender, EventArgs e)
        {
            Logger.Log(100631);

            //take the selected item and store it away to load next time
            SaveSelection();
        }

        private void cboWebMethod_SelectedIndexChanged(object sender, EventArgs e)
        {
            Logger.Log(100630);

            //take the selected item and store it away to load next time
            SaveSelection();
        }

        private void cboContextMember_SelectedIndexChanged(object sender, EventArgs e)
        {
            Logger.Log(100629);

            //take the selected item and store it away to load next time
            SaveSelection();
        }

        private void SaveSelection()
        {
            // Fields are comma-joined in the order container, web method, context member.
            // LoadPrevSelections reads them back in the same order.
            string userConfig = this.cbxContainer.Text + "," + this.cboWebMethod.Text + "," + this.cboContextMember.Text;
            // Also runs for selection changes made by LoadPrevSelections, so loading rewrites the
            // file. If the r2-dw-data folder does not exist, the write fails and is only logged.
            try
            {
                System.IO.File.WriteAllText(FolderHelper.getRISDirectoryPath(FolderHelper.RISFolders.RIS_CremoteFolder) + @"\r2-dw-data\qa_prevSelection.txt", userConfig);
            }
            catch (System.Exception ex)
            {
                Logger.Log(100528, "R2UI - QaForm: SaveSelection - Message:" + ex.Message);
            }
        }

        private void LoadPrevSelections()
        {
            Logger.Log(100632);

            try
            {
                string[] selection = System.IO.File.ReadAllText(FolderHelper.getRISDirectoryPath(FolderHelper.RISFolders.RIS_CremoteFolder) + @"\r2-dw-data\qa_prevSelection.txt").Split(',');
                ComboBox[] combos = new ComboBox[] { this.cbxContainer, this.cboWebMethod, this.cboContextMember };
                // A missing file or fewer than three saved fields throws and is only logged.
                // Combos already set keep their values and the rest stay unselected.
                for (int i = 0; i < 3; i++)
                {
                    //load the previous selections if the combo box has an item matching the saved selection
                    if (combos[i].Items.Contains(selection[i]))
                    {
                        combos[i].SelectedItem = (object)selection[i];
                    }
                }
            }
            catch (System.Exception ex)
            {
                Logger.Log(100528, "R2UI - QaForm: LoadPrevSelections - Message:" + ex.Message);
                Logger.Log(101566, "R2UI - QaForm: LoadPrevSelections - Stack Trace:" + ex.StackTrace);
            }
        }
    }
}
