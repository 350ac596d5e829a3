using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls
{
    /// <summary>
    /// A dialog that shows the DataWindow named by DataWindowName over the DataSets in mData,
    /// with OK and Cancel. OK is refused while a field is invalid; the edits stay in mData.
    /// </summary>
    public class DataWindowDialog : Form
    {
        public List<DataSet> mData = new List<DataSet>();
        public DataWindow mDw;
        public string DataWindowName = "";

        /// <summary>When true the dialog's fields follow the selected row of a grid on the form.</summary>
        public bool LinkedToGrid;

        /// <summary>
        /// When true, rows the user changed and changed back count as unchanged after OK.
        /// </summary>
        public bool blnManageRowStates;

        /// <summary>
        /// A container of the calling form that loading this dialog must not leave marked as changed.
        /// </summary>
        public DWContainer MakeSureContainerHasNoChangesAfterLoad;

        private readonly Button mBtnOK = new Button();
        private readonly Button mBtnCancel = new Button();
        private readonly Panel mBody = new Panel();
        private bool mReadOnly;

        public DataWindowDialog()
        {
            Size = new Size(560, 420);
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            mBody.Location = new Point(0, 0);
            mBody.Size = new Size(ClientSize.Width, ClientSize.Height - 40);
            mBody.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            mBtnOK.Text = "OK";
            mBtnCancel.Text = "Cancel";
            mBtnOK.Anchor = mBtnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            mBtnOK.Location = new Point(ClientSize.Width - 170, ClientSize.Height - 32);
            mBtnCancel.Location = new Point(ClientSize.Width - 88, ClientSize.Height - 32);
            mBtnCancel.DialogResult = DialogResult.Cancel;
            mBtnOK.Click += BtnOK_Click;
            Controls.Add(mBody);
            Controls.Add(mBtnOK);
            Controls.Add(mBtnCancel);
            AcceptButton = mBtnOK;
            CancelButton = mBtnCancel;
        }

        public Button BtnOK
        {
            get { return mBtnOK; }
        }

        public Button BtnCancel
        {
            get { return mBtnCancel; }
        }

        public bool ReadOnly
        {
            get { return mReadOnly; }
            set
            {
                mReadOnly = value;
                if (mDw != null)
                {
                    mDw.ReadOnly = value;
                }
            }
        }

        /// <summary>
        /// Builds the DataWindow of DataWindowName and loads mData into it.
        /// </summary>
        public void InitDW()
        {
            if (mDw == null)
            {
                mDw = CachableDWContainer.CreateSingleDWInstance("DataWindow.dll", "DataWindow.dw." + DataWindowName);
                if (mDw == null)
                {
                    throw new DWHelpers.DataWindowConfigurationException("DataWindow layout not found: " + DataWindowName);
                }
                mDw.Dock = DockStyle.Fill;
                mBody.Controls.Add(mDw);
            }
            mDw.LoadData(mData);
            mDw.ReadOnly = mReadOnly;
            if (MakeSureContainerHasNoChangesAfterLoad != null)
            {
                MakeSureContainerHasNoChangesAfterLoad.SetHasChanges(false);
            }
        }

        private void BtnOK_Click(object sender, EventArgs e)
        {
            if (mDw != null && !mReadOnly)
            {
                mDw.SaveData();
                if (!mDw.ValidateData())
                {
                    return;
                }
                if (blnManageRowStates)
                {
                    foreach (DataRow row in mData.SelectMany(ds => ds.Tables.Cast<DataTable>()).SelectMany(t => t.Rows.Cast<DataRow>()).Where(r => r.RowState == DataRowState.Modified).ToList())
                    {
                        if (row.Table.Columns.Cast<DataColumn>().All(c => object.Equals(row[c, DataRowVersion.Original], row[c, DataRowVersion.Current])))
                        {
                            row.RejectChanges();
                        }
                    }
                }
            }
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Empties the fields and lets go of the data.
        /// </summary>
        public void Clear()
        {
            if (mDw != null)
            {
                mDw.ClearControls();
            }
            mData = new List<DataSet>();
        }
    }
}
