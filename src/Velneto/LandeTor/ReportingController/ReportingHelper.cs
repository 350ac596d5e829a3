/*
 * Builds the reporting pane. Each of the three ReportingHelperTree tabs is given a loader, which
 * turns lookup tables or the open report's field names into tree nodes, and an action that runs on
 * a chosen node. The pane also has a Data tab, a dictation strip on top and a hidden speed bar
 * below. RedrawTrees refreshes all trees for the study codes read from the context. A static
 * ReportingDirector event hands in data windows, which are borrowed from their forms and returned
 * when the next one arrives; the handler is removed when the pane is disposed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using r2Common.Fields;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.DictationControl;
using Velneto.LandeTor.r2Common.Reporting;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;

namespace Velneto.LandeTor.ReportingController
{
    /// <summary>
    /// The reporting helper pane of the shell. Its tabs offer the auto texts and the standard
    /// reports (double click inserts one into the active report) and the sections of the active
    /// report (double click moves there); it also shows the data window the active form hands to
    /// the reporting director, the dictation buttons of the active study and the playback speed.
    /// </summary>
    public class ReportingHelper : UserControl
    {
        /// <summary>
        /// The playback speed bar runs from 50 to 200, with this as its start and reset value.
        /// </summary>
        private const int NormalPlaybackSpeed = 100;

        /// <summary>
        /// Set by every constructor call, so getInstance returns the last pane built; it is not
        /// cleared on dispose.
        /// </summary>
        private static ReportingHelper mInstance;

        private readonly TabControl mTabs = new TabControl();
        private readonly Panel mDataWindowPanel = new Panel();
        private readonly SoundRecorderRemote mDictation = new SoundRecorderRemote();
        private readonly TrackBar mPlaybackSpeed = new TrackBar();
        /// <summary>
        /// The data window now in the Data tab and the parent it was taken from; both are null when
        /// none is shown.
        /// </summary>
        private Control mShownDataWindow;
        private Control mShownDataWindowOwner;

        public ReportingHelper()
        {
            mInstance = this;
            AutoText = new ReportingHelperTree(LoadAutoTexts, InsertAutoText);
            StandardReport = new ReportingHelperTree(LoadStandardReports, InsertStandardReport);
            DecisionTree = new ReportingHelperTree(LoadReportSections, MoveToSection);
            AddTab("Auto Text", AutoText);
            AddTab("Standard Reports", StandardReport);
            AddTab("Report", DecisionTree);
            AddTab("Data", mDataWindowPanel);
            mTabs.Dock = DockStyle.Fill;
            mDictation.Dock = DockStyle.Top;
            mDictation.Height = 32;
            mPlaybackSpeed.Dock = DockStyle.Bottom;
            mPlaybackSpeed.Minimum = 50;
            mPlaybackSpeed.Maximum = 200;
            mPlaybackSpeed.TickFrequency = 25;
            mPlaybackSpeed.Value = NormalPlaybackSpeed;
            mPlaybackSpeed.Visible = false;
            // The Fill control is added first because docking lays out the last-added controls
            // first, so the top strip and the speed bar take their edges before the tabs fill what
            // is left.
            Controls.Add(mTabs);
            Controls.Add(mDictation);
            Controls.Add(mPlaybackSpeed);
            StudyCodeKeys = new List<decimal>();
            // The handler is kept in a variable so the same delegate can be removed on Disposed;
            // otherwise the static event would keep calling a disposed pane. A sender that is not
            // a Control arrives as null and only hands back the data window already shown.
            EventHandler wShow = (s, e) => ShowDataWindow(s as Control);
            ReportingDirector.ShowDataWindowEvent += wShow;
            Disposed += (s, e) => ReportingDirector.ShowDataWindowEvent -= wShow;
        }

        /// <summary>
        /// The helper the shell made, or null before it did.
        /// </summary>
        public static ReportingHelper getInstance()
        {
            return mInstance;
        }

        public ReportingHelperTree AutoText { get; private set; }

        public ReportingHelperTree StandardReport { get; private set; }

        public ReportingHelperTree DecisionTree { get; private set; }

        /// <summary>
        /// Whether the pane stays pinned open in the shell.
        /// </summary>
        public bool Pinned { get; set; }

        public bool IsEnabled
        {
            get { return Enabled; }
            set { Enabled = value; }
        }

        /// <summary>
        /// The study codes the helper's lists were last filled for.
        /// </summary>
        public List<decimal> StudyCodeKeys { get; set; }

        /// <summary>
        /// The procedure code keys of the context's studies.
        /// </summary>
        public List<decimal> GetStudiesList(RISContext aContext)
        {
            List<decimal> wKeys = new List<decimal>();
            // A missing context, DSC or spsDetail yields an empty list, which still replaces
            // StudyCodeKeys.
            if (aContext != null && aContext.DSC != null && aContext.DSC.spsDetail != null)
            {
                foreach (DataRow wRow in aContext.DSC.spsDetail.SPS.Rows)
                {
                    // Deleted rows are skipped because reading their values throws; rows without
                    // the column or with a null key add nothing.
                    if (wRow.RowState != DataRowState.Deleted && wRow.Table.Columns.Contains("SPS_CODE_KEY") && wRow["SPS_CODE_KEY"] != DBNull.Value)
                    {
                        decimal wKey = Convert.ToDecimal(wRow["SPS_CODE_KEY"]);
                        // Keeps first-seen order without duplicates, e.g. keys 5, 7, 5 give [5,
                        // 7].
                        if (!wKeys.Contains(wKey))
                        {
                            wKeys.Add(wKey);
                        }
                    }
                }
            }
            StudyCodeKeys = wKeys;
            return wKeys;
        }

        /// <summary>
        /// Fills all tabs again for the studies of the context.
        /// </summary>
        public void RedrawTrees(RISContext aContext)
        {
            List<decimal> wStudies = GetStudiesList(aContext);
            // All three trees get the same study list; each is filled and then drawn.
            foreach (ReportingHelperTree wTree in new[] { AutoText, StandardReport, DecisionTree })
            {
                wTree.Populate(wStudies);
                wTree.LoadNodesCollectionToTree();
            }
        }

        /// <summary>
        /// Shows the dictation buttons of the active study's dictation panel.
        /// </summary>
        public void setDictationControl(SoundRecorderUI aDictationControl)
        {
            mDictation.DictationControl = aDictationControl;
        }

        public void ShowPlaybackSpeedControl(bool aShow)
        {
            mPlaybackSpeed.Visible = aShow;
        }

        public void ResetPlaybackSpeedTone()
        {
            mPlaybackSpeed.Value = NormalPlaybackSpeed;
        }

        /// <summary>
        /// The recorder of the active study is about to stop: the dictation buttons show its
        /// final state.
        /// </summary>
        public void ReportingDirector_BeforeStopRecording(object sender, EventArgs e)
        {
            // Nothing happens until setDictationControl has supplied a control.
            if (mDictation.DictationControl != null)
            {
                mDictation.DictationControl.SoundRecorder.update();
            }
        }

        private void AddTab(string aText, Control aContent)
        {
            TabPage wPage = new TabPage(aText);
            aContent.Dock = DockStyle.Fill;
            wPage.Controls.Add(aContent);
            mTabs.TabPages.Add(wPage);
        }

        /// <summary>
        /// Moves the active form's data window into the Data tab, and the one shown before back
        /// to its own form.
        /// </summary>
        private void ShowDataWindow(Control aDataWindow)
        {
            // When called from another thread, it queues itself on the UI thread and returns at
            // once, before the window is moved.
            if (InvokeRequired)
            {
                BeginInvoke((MethodInvoker)(() => ShowDataWindow(aDataWindow)));
                return;
            }
            // The previous window goes back only when it and its old parent are both alive;
            // otherwise it is simply let go.
            if (mShownDataWindow != null && !mShownDataWindow.IsDisposed && mShownDataWindowOwner != null && !mShownDataWindowOwner.IsDisposed)
            {
                mShownDataWindow.Parent = mShownDataWindowOwner;
            }
            mShownDataWindow = null;
            mShownDataWindowOwner = null;
            // Null just empties the Data tab. Example: window W on form F arrives and moves into
            // the panel; when W2 on F2 follows, W returns to F and W2 takes its place.
            if (aDataWindow != null && !aDataWindow.IsDisposed)
            {
                mShownDataWindow = aDataWindow;
                mShownDataWindowOwner = aDataWindow.Parent;
                aDataWindow.Parent = mDataWindowPanel;
            }
        }

        private static List<TreeNode> LoadAutoTexts(List<decimal> aStudyCodeKeys)
        {
            return LookupNodes("AutoText", "AUTO_TEXT", "AUTO_TEXT_KEY");
        }

        private static List<TreeNode> LoadStandardReports(List<decimal> aStudyCodeKeys)
        {
            return LookupNodes("ReportTemplate", "REPORT_TEMPLATE", "REPORT_TEMPLATE_KEY");
        }

        private static List<TreeNode> LookupNodes(string aLookup, string aTable, string aKeyColumn)
        {
            DataSet wLookup = RISDataStore.getInstance().getLookupTable(aLookup);
            DataTable wTable = wLookup == null ? null : wLookup.Tables[aTable];
            // A missing lookup set or table gives an empty list instead of an error.
            if (wTable == null)
            {
                return new List<TreeNode>();
            }
            // Deleted rows and rows without a NAME are left out. Nodes are sorted by NAME text and
            // keep the row's key column value, possibly DBNull, as their Tag for the insert
            // actions.
            return wTable.Rows.Cast<DataRow>()
                .Where(r => r.RowState != DataRowState.Deleted && r["NAME"] != DBNull.Value)
                .OrderBy(r => r["NAME"].ToString())
                .Select(r => new TreeNode(r["NAME"].ToString()) { Tag = r[aKeyColumn] })
                .ToList();
        }

        private static List<TreeNode> LoadReportSections(List<decimal> aStudyCodeKeys)
        {
            List<TreeNode> wNodes = new List<TreeNode>();
            WordProxyInf.IReportingSystem wReport = ReportingDirector.getInstance().ReportingSystem;
            // No open report or no document map gives an empty tab.
            if (wReport != null && wReport.DocumentMap != null)
            {
                // Each field name becomes a node whose Tag is the name itself, which MoveToSection
                // looks up.
                foreach (object wName in wReport.GetFieldNamesInDocument())
                {
                    wNodes.Add(new TreeNode(Convert.ToString(wName)) { Tag = wName });
                }
            }
            return wNodes;
        }

        private static void InsertAutoText(TreeNode aNode)
        {
            // The path is plain concatenation, so ReportingAutoTextPath must end with a separator:
            // Tag 42 gives that path followed by "42.doc".
            ReportingDirector.getInstance().InsertAutoText(ReportingSettings.ReportingAutoTextPath + aNode.Tag + ".doc", true, true, true);
        }

        private static void InsertStandardReport(TreeNode aNode)
        {
            DataSet wLookup = RISDataStore.getInstance().getLookupTable("ReportTemplate");
            // The row is found again by comparing its key to the node's Tag, the same value
            // LookupNodes stored.
            DataRow wRow = wLookup.Tables["REPORT_TEMPLATE"].Rows.Cast<DataRow>()
                .FirstOrDefault(r => r.RowState != DataRowState.Deleted && Equals(r["REPORT_TEMPLATE_KEY"], aNode.Tag));
            byte[] wContents = wRow == null || wRow["CONTENTS"] == DBNull.Value ? null : (byte[])wRow["CONTENTS"];
            // No matching row or no CONTENTS bytes means nothing is inserted.
            if (wContents == null)
            {
                return;
            }
            string wFile = Path.Combine(ReportingSettings.ReportingPath, "template_" + aNode.Tag + ".doc");
            // Writes the template bytes to a file named after the key in ReportingPath, replacing
            // any file left from an earlier insert, because InsertAutoText takes a file path.
            File.WriteAllBytes(wFile, wContents);
            ReportingDirector.getInstance().InsertAutoText(wFile, true, true, true);
        }

        private static void MoveToSection(TreeNode aNode)
        {
            WordProxyInf.IReportingSystem wReport = ReportingDirector.getInstance().ReportingSystem;
            if (wReport == null || wReport.DocumentMap == null)
            {
                return;
            }
            // If several fields share the name, the first is chosen; if there are none, nothing
            // moves.
            List<Field> wFields = wReport.DocumentMap.GetFieldByName(Convert.ToString(aNode.Tag));
            if (wFields.Count > 0)
            {
                wReport.MoveToField(wFields[0]);
            }
        }
    }
}
