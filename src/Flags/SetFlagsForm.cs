/*
 * Lets a fully authorized user view and set manual flags on the rows currently selected in the
 * shell view, with each flag shown under a group node for its table level in a tree. The
 * constructor checks authorization and the selection, captures the current contexts and builds the
 * tree. On load, CheckNodesOnLoad ticks the flags the records already carry and disables those
 * that only some records carry; only then are the AfterCheck handlers attached. AfterCheck records
 * which levels the user touched. The OK handler then rebuilds one signature per level for each
 * context, locks the record and writes only the touched levels. A null mContext marks a refused
 * form, and both the Load and Layout handlers test it.
 */
using System.Collections.Generic;


namespace Velneto.LandeTor.UI.Flags
{
	/// <summary>
	/// Summary description for SetFlags
	/// </summary>
	public partial class SetFlagsForm : Main_Components.Base.BaseToolboxForm
	{
        private decimal _orderID;
		private decimal _patientPK;
        private decimal _rpID;
        private decimal _spsID;
        private decimal _ppsID;
		
        private System.Windows.Forms.Button button1;
        private Infragistics.Win.UltraWinTree.UltraTree ultraTree2;
        private System.Windows.Forms.Label lblFlagDescription;
        private System.Windows.Forms.Label lblFlagType;
        private System.Windows.Forms.TextBox txtComments;
        private System.Windows.Forms.GroupBox groupBox1;

        /// <summary>
        /// Set by ultraTree2_AfterCheck when any flag of that level is checked or unchecked by the
        /// user. button1_Click writes a level's signature only when its field is true, so untouched
        /// levels keep their stored value.
        /// </summary>
        private bool _orderLevelChanged = false;
        private bool _patientLevelChanged = false;
        private bool _rpLevelChanged = false;
        private bool _spsLevelChanged = false;
        private bool _ppsLevelChanged = false;
        private System.Windows.Forms.Label lblComments;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        /// <summary>
        /// Context of the current row. It is set only when the constructor accepts both the user
        /// and the selection, and stays null otherwise, so FlagViewer_Load closes the form and
        /// SetFlagsForm_Layout skips registration. Its SelectedRow feeds the details box.
        /// </summary>
        private Main_Components.DataWindowViewers.RISContext mContext = null;
        /// <summary>
        /// Every selected context. The tree is built from these entries, nodes are checked against
        /// them, and flags are saved for each one in turn.
        /// </summary>
        private List<Main_Components.DataWindowViewers.RISContext> mContexts = null;

		public SetFlagsForm()
		{
            Logging.Logger.Log(100649, "Loading Started:" + System.DateTime.Now.TimeOfDay);
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

            // AccessibleName is assigned in InitializeComponent, so this authorization lookup must
            // come after it. Any level below FULL disposes the form without building the tree and
            // leaves mContext null.
            if (r2Common.Login.AuthorizationManager.GetAuthLevelCurrentUser(AccessibleName) != r2Common.Authorization.AuthLevel.FULL)
            {
                mContext = null;
                Dispose();
            }
            else
            {
                // Only allow selection of one record
                if (Views.RISShellView.getInstance().CurrentContexts.Count > 1 && (r2Common.Login.AuthorizationManager.GetAuthLevelCurrentUser("UI.Misc.Flags.SetFlags.MultiSelect.SetFlags") != r2Common.Authorization.AuthLevel.FULL))
                {
                    // Selecting more than one row needs the separate multi-select permission.
                    // Without it the user is told, the form is disposed and mContext stays null.
                    r2Common.Controls.MessageBoxCS.Show("Please select a single valid row.", "Vue RIS", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                    mContext = null;
                    Dispose();
                }
                else
                {
                    mContext = Views.RISShellView.getInstance().CurrentContext;
                    // Both fields must be set before BuildTreeView, which loops over mContexts.
                    mContexts = Views.RISShellView.getInstance().CurrentContexts;

                    // create a tree view of all the possible flags
                    BuildTreeView(FlagCreator.getInstance()._FlagCollection);
                }
            }
		}

		/// <summary>
		/// Fills the tree with one group node per table level and one child node per distinct flag
		/// signature. It skips flags with signature 0, automatic flags, and every flag of a level
		/// that some selected context lacks. Example: with two contexts where the second has PPSKEY
		/// 0, the first pass sets wSPSPresent, so the second pass drops all PPS flags for both
		/// contexts, not only for the second.
		/// </summary>
		private void BuildTreeView(FlagCreator.FlagCollection aFlagCollection)
		{
            // Set the image list to the collection-based list
            // Collection will overwrite the IDs when necessary
            ultraTree2.ImageList = FlagCreator.getInstance().FLAG_COLLECTION.FlagsImageList;

            // This is required to determine whether or not some levels
            // are filtered
            bool wSPSPresent = false;
            // Each of these becomes true once some context has a zero key for its level, and it is
            // never reset. PPS flags drive wSPSPresent and SPS flags drive wSRPresent.
            // Person-level flags have no such filter.
            bool wSRPresent = false;
            bool wRPPresent = false;
            bool wOrderPresent = false;
            // flag filtering is required for PPS and M/R flags
            // It is carried out at this early stage in order to determine
            // the presence or absence of these tagged records
            foreach (Main_Components.DataWindowViewers.RISContext wContext in mContexts)
            {
                // This first pass only sets the level booleans and applies no signature or type
                // filter. A level is marked as soon as any flag of that level exists and any
                // context has a zero key for it.
                foreach (FlagCreator.Flag wFlag in aFlagCollection.Flags.Values)
                {
                    switch (wFlag.TableLevel)
                    {
                        case TableLevel.PPS:
                            if (wContext.PPSKEY == 0 || wSPSPresent)
                            {
                                wSPSPresent = true;
                                continue;
                            }
                            else
                            {
                            }
                            break;
                        case TableLevel.SPS:
                            if (wContext.SPSID == 0 || wSRPresent)
                            {
                                wSRPresent = true;
                                continue;
                            }
                            else
                            {
                            }
                            break;
                        case TableLevel.Requested:
                            if (wContext.RequestedProcID == 0 || wRPPresent)
                            {
                                wRPPresent = true;
                                continue;
                            }
                            else
                            {
                            }
                            break;
                        case TableLevel.Order:
                            if (wContext.OrderID == 0 || wOrderPresent)
                            {
                                wOrderPresent = true;
                                continue;
                            }
                            else
                            {
                            }
                            break;
                    }
                }
            }
            // The second pass repeats the level test with the booleans already final, so a level
            // excluded for one context is excluded for every context.
            foreach (Main_Components.DataWindowViewers.RISContext wContext in mContexts)
            {
                foreach (FlagCreator.Flag wFlag in aFlagCollection.Flags.Values)
                {
                    // Must have signature filled in
                    if (wFlag.Signature == 0)
                    {
                        continue;
                    }

                    // Automatic flags cannot be set in this form
                    if (wFlag.Type == FlagType.Automatic)
                    {
                        continue;
                    }

                    switch (wFlag.TableLevel)
                    {
                        case TableLevel.PPS:
                            if (wContext.PPSKEY == 0 || wSPSPresent)
                            {
                                wSPSPresent = true;
                                continue;
                            }
                            break;
                        case TableLevel.SPS:
                            if (wContext.SPSID == 0 || wSRPresent)
                            {
                                wSRPresent = true;
                                continue;
                            }
                            break;
                        case TableLevel.Requested:
                            if (wContext.RequestedProcID == 0 || wRPPresent)
                            {
                                wRPPresent = true;
                                continue;
                            }
                            break;
                        case TableLevel.Order:
                            if (wContext.OrderID == 0 || wOrderPresent)
                            {
                                wOrderPresent = true;
                                continue;
                            }
                            break;
                    }

                    // LEVEL GROUPING NODE
                    Infragistics.Win.UltraWinTree.UltraTreeNode wGroupNode = ultraTree2.GetNodeByKey(wFlag.TableLevel.ToString());
                    // Group nodes are keyed by the level name and created with the first surviving
                    // flag of that level, so a level with no surviving flags gets no group.
                    if (wGroupNode == null)
                    {
                        ultraTree2.Nodes.Add(wFlag.TableLevel.ToString(), wFlag.TableLevel.ToString());
                        wGroupNode = ultraTree2.GetNodeByKey(wFlag.TableLevel.ToString());
                    }

                    // INDIVIDUAL FLAG NODE
                    if (ultraTree2.GetNodeByKey(wFlag.Signature.ToString()) == null)
                    {
                        // The node key is the signature, and the GetNodeByKey check above searches
                        // the whole tree. A flag met again for a later context is therefore added
                        // only once.
                        Infragistics.Win.UltraWinTree.UltraTreeNode wItem = wGroupNode.Nodes.Add(wFlag.Signature.ToString(), wFlag.Name);
                        wItem.LeftImages.Add(wFlag.Image);
                        // Only manual level data can be set in this form
                        // Automatic flags are interspersed
                        if (wFlag.Type == FlagType.Manual)
                        {
                            // Other non-automatic types get no check box, but ReserveCheckBoxSpace
                            // keeps their text aligned with the manual ones.
                            wItem.Override.NodeStyle = Infragistics.Win.UltraWinTree.NodeStyle.CheckBox;
                        }

                        wItem.Override.ReserveCheckBoxSpace = Infragistics.Win.DefaultableBoolean.True;
                        // AfterSelect, CheckNodesOnLoad, button1_Click and ultraTree2_AfterCheck
                        // all read the flag back from Tag. Group nodes keep a null Tag, and
                        // AfterSelect uses that to tell them apart.
                        wItem.Tag = wFlag;

                        // The colors of the rows are inherited from the parent row
                        System.Drawing.Color wBackColor = new System.Drawing.Color();
                        System.Drawing.Color wForeColor = new System.Drawing.Color();
                        FlagCreator.getInstance().GetRowColors(wFlag.Signature, ref wBackColor, ref wForeColor);
                        wItem.Override.NodeAppearance.BackColor = wBackColor;
                        wItem.Override.NodeAppearance.ForeColor = wForeColor;
                    }
                }
            }
            //finalize UI
            if (ultraTree2.Nodes.Count > 0)
            {
                // Sorting is applied once, after all nodes exist, and orders both groups and flags
                // by display text. The first top-level node is then made active and selected.
                ultraTree2.Override.SortComparer = new treesorter();
                ultraTree2.Override.Sort = Infragistics.Win.UltraWinTree.SortType.Ascending;
                ultraTree2.ActiveNode = ultraTree2.Nodes[0];
                ultraTree2.Nodes[0].Selected = true;
            }
            else
            {
                // With no nodes the user is only told. The constructor still completes with
                // mContext set, and the tree stays empty.
                System.Windows.Forms.MessageBox.Show(r2Common.ControlIntercept.GUIIntercept.ApplyTranslation("There are no manual flags available for this row."));
            }
		}

		/// <summary>
		/// Compares nodes by Text with string.CompareTo, which is culture-sensitive. Any failure,
		/// such as an argument that is not an UltraTreeNode or a null Text, makes the pair compare
		/// as equal instead of throwing.
		/// </summary>
		private class treesorter : System.Collections.IComparer
		{
			public int Compare(object x, object y)
			{
				try
				{
					Infragistics.Win.UltraWinTree.UltraTreeNode tx = (Infragistics.Win.UltraWinTree.UltraTreeNode) x;
					Infragistics.Win.UltraWinTree.UltraTreeNode ty = (Infragistics.Win.UltraWinTree.UltraTreeNode) y;

					return tx.Text.CompareTo(ty.Text);
				}
				catch
				{
					return 0;
				}
			}
		}

        /// <summary>
        /// Acts on the first layout pass of an accepted form: it detaches itself so the form is
        /// registered with AuthorizationManager only once. It does nothing while mContext is null.
        /// </summary>
        private void SetFlagsForm_Layout(object sender, System.Windows.Forms.LayoutEventArgs e)
        {
            System.Windows.Forms.Form wCurrentForm = sender as System.Windows.Forms.Form;
            if (wCurrentForm != null && mContext != null)
            {
                wCurrentForm.Layout -= new System.Windows.Forms.LayoutEventHandler(this.SetFlagsForm_Layout);
                r2Common.Login.AuthorizationManager.Register(wCurrentForm);
            }
        }

		/// <summary> 
		/// Handle the selected task
		/// </summary>
		private void ultraTree2_AfterSelect(object sender, Infragistics.Win.UltraWinTree.SelectEventArgs e)
		{
            Logging.Logger.Log(100653);

			if (ultraTree2.SelectedNodes.Count > 0)
			{
				// A non-null Tag marks a flag node from BuildTreeView; group nodes have none.
				if (ultraTree2.SelectedNodes[0].Tag != null)
				{
					// INDIVIDUAL FLAG NODE
                    FlagCreator.Flag wFlag = (FlagCreator.Flag)ultraTree2.SelectedNodes[0].Tag;

					this.groupBox1.Text = wFlag.Name;
					this.lblFlagDescription.Text = wFlag.Description;
					this.lblFlagType.Text = wFlag.Type.ToString();
				    // The label shows the flag's field name. The text box shows that column's
				    // value from the primary context's row, even when several rows are selected,
				    // but only when the row's table has such a column. It is editable only when
				    // the flag is not marked read-only.
				    this.lblComments.Text = (wFlag.FieldName != null) ? wFlag.FieldName : r2Common.ControlIntercept.GUIIntercept.ApplyTranslation("Field not set");
					if (wFlag.FieldName != null && mContext.SelectedRow.Table.Columns.Contains(wFlag.FieldName))
					{			
						this.txtComments.Text = mContext.SelectedRow[wFlag.FieldName].ToString();
						this.txtComments.Enabled = !wFlag.FieldIsReadOnly;
					}
					else
					{
						this.txtComments.Text = r2Common.ControlIntercept.GUIIntercept.ApplyTranslation("N/A");
						this.txtComments.Enabled = false;
					}
				}
				else
				{
					// LEVEL GROUP NODE
					System.String wDescriptiveString = r2Common.ControlIntercept.GUIIntercept.ApplyTranslation("{0} level");
                    
                    // Example: selecting the PPS group titles the box "PPS level". The description
                    // is formatted from that title, so it reads "Contains all PPS level flags".
                    this.groupBox1.Text = System.String.Format(wDescriptiveString, ultraTree2.SelectedNodes[0].Text);
					wDescriptiveString = r2Common.ControlIntercept.GUIIntercept.ApplyTranslation("Contains all {0} flags");
					this.lblFlagDescription.Text = System.String.Format(wDescriptiveString,this.groupBox1.Text);
					this.lblFlagType.Text =  r2Common.ControlIntercept.GUIIntercept.ApplyTranslation("Group");
					this.lblComments.Text = r2Common.ControlIntercept.GUIIntercept.ApplyTranslation("Field not set");
					this.txtComments.Text = r2Common.ControlIntercept.GUIIntercept.ApplyTranslation("N/A");
					this.txtComments.Enabled = false;
				}
			}
		}

		/// <summary> 
		/// Save before exit
		/// </summary>
		private void button1_Click(object sender, System.EventArgs e)
		{
            // Each selected context is handled on its own: new per-level signatures are built from
            // the tree, the record is locked, and only the changed levels are written. A context
            // whose lock is refused is skipped with a message while the others continue. An
            // exception from a write leaves the loop after the finally block, so the refresh and
            // Close below are not reached.
            Logging.Logger.Log(100651);

            // Cycle through all contexts
            foreach (Main_Components.DataWindowViewers.RISContext aContext in mContexts)
            {
                ulong wOldOrderSignature;
                ulong wOldPatientSignature;
                ulong wOldRPSignature;

                // The SPS signature comes from the Tag of the context's Flags object, parsed as an
                // unsigned integer. A Tag that is not a number makes ulong.Parse throw before this
                // context is locked.
                ulong wOldSPSSignature = ulong.Parse(aContext.Flags.Tag.ToString());
                wOldOrderSignature = aContext.OrderFlagsSignature;
                wOldPatientSignature = aContext.PatientFlagsSignature;
                wOldRPSignature = aContext.RPFlagsSignature;

                // The new signatures start at zero and are rebuilt from every manual node, so a
                // flag that ends up excluded is dropped from its level when that level is written.
                ulong wNewOrderSignature = 0;
                ulong wNewPatientSignature = 0;
                ulong wNewRPSignature = 0;
                ulong wNewSPSSignature = 0;
                ulong wNewPPSSignature = 0;

                foreach (Infragistics.Win.UltraWinTree.UltraTreeNode wNode in ultraTree2.Nodes)
                {
                    foreach (Infragistics.Win.UltraWinTree.UltraTreeNode wCurrentNode in wNode.Nodes)
                    {
                        FlagCreator.Flag wFlag = (FlagCreator.Flag)wCurrentNode.Tag;
                        if (wFlag.Type == FlagType.Manual)
                        {
                            // A disabled node is one that CheckNodesOnLoad found on some contexts
                            // but not all. Its check state is ignored, and each context keeps the
                            // flag only if it already had it.
                            if (!wCurrentNode.Enabled)
                            {
                                // Every bit of the flag must appear in the union of the four old
                                // signatures, and the union does not record which level held a
                                // bit. Example: flag 4 against an old order signature of 5 gives 4
                                // & 5 = 4, so it is kept; against 0 it is not.
                                ulong wpre_existienceoftheflag = wOldSPSSignature | wOldOrderSignature | (wOldPatientSignature | wOldRPSignature);
                                if ((wFlag.Signature & wpre_existienceoftheflag) == wFlag.Signature)
                                    switch (wFlag.TableLevel)
                                    {
                                        case TableLevel.Order:
                                            // Signatures are summed with +=. Each signature has a
                                            // single node, so a given flag is added at most once
                                            // per context.
                                            wNewOrderSignature += wFlag.Signature;
                                            break;
                                        case TableLevel.Person:
                                            wNewPatientSignature += wFlag.Signature;
                                            break;
                                        case TableLevel.Requested:
                                            wNewRPSignature += wFlag.Signature;
                                            break;
                                        case TableLevel.SPS:
                                            wNewSPSSignature += wFlag.Signature;
                                            break;
                                        case TableLevel.PPS:
                                            wNewPPSSignature += wFlag.Signature;
                                            break;
                                        default:
                                            break;
                                    }
                            }
                            else
                            {
                                // An enabled node was on all contexts or on none at load, so its
                                // current check state applies to every context alike.
                                if (wCurrentNode.CheckedState == System.Windows.Forms.CheckState.Checked)
                                {
                                    switch (wFlag.TableLevel)
                                    {
                                        case TableLevel.Order:
                                            wNewOrderSignature += wFlag.Signature;
                                            break;
                                        case TableLevel.Person:
                                            wNewPatientSignature += wFlag.Signature;
                                            break;
                                        case TableLevel.Requested:
                                            wNewRPSignature += wFlag.Signature;
                                            break;
                                        case TableLevel.SPS:
                                            wNewSPSSignature += wFlag.Signature;
                                            break;
                                        case TableLevel.PPS:
                                            wNewPPSSignature += wFlag.Signature;
                                            break;
                                        default:
                                            break;
                                    }
                                }
                            }
                        }
                    }
                }

                // Lock the record before writing the flags
                var wLockResult = Main_Components.DataLocking.GUILockManager.LockAndReferenceCount(aContext.SiteWorklistKey, aContext.StatusKey);

                // When the lock is refused, the holder is looked up by person key to name them in
                // the message; an empty lookup falls back to a generic text. Nothing is written
                // for this context.
                if (!wLockResult.WasLockObtained)
                {
                    Datastore.WebReference.PersonResource wPersonResource = new Datastore.WebReference.PersonResource();
                    Datastore.RISDataStore.getInstance().getLookupTable(wPersonResource, wPersonResource.PERSON, wPersonResource.PERSON.PERSON_KEYColumn, wLockResult.LockedByPersonKey);
                    string wMessage;
                    if (wPersonResource.PERSON.Count > 0)
                    {
                        wMessage = string.Format(r2Common.ControlIntercept.GUIIntercept.ApplyTranslation("Data is locked by {0} {1}"), wPersonResource.PERSON[0].FIRST_NAME, wPersonResource.PERSON[0].LAST_NAME);
                    }
                    else
                    {
                        wMessage = r2Common.ControlIntercept.GUIIntercept.ApplyTranslation("Data is locked by another user");
                    }

                    r2Common.Controls.MessageBoxCS.Show(wMessage, r2Common.ControlIntercept.GUIIntercept.ApplyTranslation("Locked Record"), false);
                }
                else
                {
                    // Order, patient and requested-procedure flags are written directly, each only
                    // when its level changed.
                    try
                    {

                        //SECOND: write additions/deletions        

                        if (_orderLevelChanged)
                            Datastore.RISDataStore.getInstance().setOrderFlags(aContext.OrderID, wNewOrderSignature);

                        if (_patientLevelChanged)
                            Datastore.RISDataStore.getInstance().setPatientFlags(aContext.PatientPK, wNewPatientSignature);

                        if (_rpLevelChanged)
                            Datastore.RISDataStore.getInstance().setRPFlags(aContext.RequestedProcID, wNewRPSignature);

                        // SPS and PPS writes go through the validation rules handler, which
                        // receives two versions of the same write that differ only in the third
                        // argument, 1 or 2.
                        var wValidationRulesHandler = new ValidationRulesHandle.ValidationRulesHandler();

                        if (_spsLevelChanged)
                        {
                            wValidationRulesHandler.HandleValidationRulesInvokation(
                                new System.Action(() => Datastore.RISDataStore.getInstance().setSPSFlags(aContext.SPSID, wNewSPSSignature, (decimal)1)),
                                new System.Action(() => Datastore.RISDataStore.getInstance().setSPSFlags(aContext.SPSID, wNewSPSSignature, (decimal)2)));
                        }

                        if (_ppsLevelChanged)
                        {
                            wValidationRulesHandler.HandleValidationRulesInvokation(
                                new System.Action(() => Datastore.RISDataStore.getInstance().setPPSFlags(aContext.PPSKEY, wNewPPSSignature, (decimal)1)),
                                new System.Action(() => Datastore.RISDataStore.getInstance().setPPSFlags(aContext.PPSKEY, wNewPPSSignature, (decimal)2)));
                        }                        
                    }
                    finally
                    {
                        // Check in resource
                        Views.RISShellView.AddToFileMenuHistory(mContexts);
                        // The finally block releases the lock by the result's MostSpecificKey even
                        // when a write throws. It also adds all selected contexts to the file menu
                        // history once per locked context.
                        Main_Components.DataLocking.GUILockManager.ReleaseLockAndReferenceCount(wLockResult.MostSpecificKey, aContext.SiteWorklistKey);
                    }
                }
            }

            // Fires once after the loop, whether or not every context was saved.
            r2Common.Utils.GlobalEventHandler.getInstance().FireEvent("DoRefreshWorklist");
			
			Close();
		}


		private void FlagViewer_Load(object sender, System.EventArgs e)
		{
            // A refused form closes here. Otherwise nodes are checked from the stored signatures
            // before the AfterCheck handlers are attached, so those programmatic checks mark no
            // level as changed and do not move the selection.
            if (mContext == null)
            {
                Close();
                }
            else
            {
            CheckNodesOnLoad();
            ultraTree2.ExpandAll();
            ultraTree2.AfterCheck += new Infragistics.Win.UltraWinTree.AfterNodeChangedEventHandler(ultraTree2_AfterCheck_1);
            ultraTree2.AfterCheck += new Infragistics.Win.UltraWinTree.AfterNodeChangedEventHandler(ultraTree2_AfterCheck);
            Logging.Logger.Log(100649, "Loading Finished:" + System.DateTime.Now.TimeOfDay);
			}
		}

		/// <summary>
		/// Checks every manual flag that any selected context already carries, then disables the
		/// nodes that only some contexts carry so their per-context state is kept on save. Example:
		/// with three contexts and a flag on two of them, the node is checked and FindAll returns
		/// 2; since 2 is not 3, it is disabled. On all three it stays enabled and checked, and on
		/// none it stays enabled and unchecked.
		/// </summary>
		private void CheckNodesOnLoad()
		{
            Logging.Logger.Log(100649, "CheckNodesOnLoad");

            List<Infragistics.Win.UltraWinTree.UltraTreeNode> wListOfChecks = new List<Infragistics.Win.UltraWinTree.UltraTreeNode>();
            foreach (Main_Components.DataWindowViewers.RISContext aContext in mContexts)
            {
                ulong wOldSPSSignature = ulong.Parse(aContext.Flags.Tag.ToString());
                ulong wOldOrderSignature = aContext.OrderFlagsSignature;
                ulong wOldPatientSignature = aContext.PatientFlagsSignature;
                ulong wOldRPSignature = aContext.RPFlagsSignature;

                foreach (Infragistics.Win.UltraWinTree.UltraTreeNode wNode in ultraTree2.Nodes)
                {
                    foreach (Infragistics.Win.UltraWinTree.UltraTreeNode wCurrentNode in wNode.Nodes)
                    {
                        FlagCreator.Flag wFlag = (FlagCreator.Flag)wCurrentNode.Tag;
                        if (wFlag.Type == FlagType.Manual)
                        {
                            // Same union test as in button1_Click. A node is added to the list
                            // once for each context that has its flag, so its entry count is the
                            // number of those contexts.
                            ulong wpreexistence = wOldSPSSignature | wOldOrderSignature | wOldPatientSignature | wOldRPSignature;
                            if ((wFlag.Signature & wpreexistence) == wFlag.Signature)
                            {
                                wCurrentNode.CheckedState = System.Windows.Forms.CheckState.Checked;
                                wListOfChecks.Add(wCurrentNode);
                            }
                        }
                    }
                }
            }
            foreach (Infragistics.Win.UltraWinTree.UltraTreeNode wNode in ultraTree2.Nodes)
            {
                foreach (Infragistics.Win.UltraWinTree.UltraTreeNode wCurrentNode in wNode.Nodes)
                {
                    // Entries are matched through Tag, the shared flag object, which gives the
                    // per-node count compared below.
                    List<Infragistics.Win.UltraWinTree.UltraTreeNode> wCheckedNodes = wListOfChecks.FindAll(nodey => nodey.Tag.Equals(wCurrentNode.Tag));
                    if (wCheckedNodes.Count != mContexts.Count)
                    {
                        if(wCheckedNodes.Count > 0)
                            wCurrentNode.Enabled = false;
                    }
                }
            }
		}

		/// <summary>
		/// Marks the level of the flag the user checked or unchecked, for button1_Click. Once all
		/// five levels are marked, the handler detaches itself, since further marking would change
		/// nothing.
		/// </summary>
		private void ultraTree2_AfterCheck(object sender , Infragistics.Win.UltraWinTree.NodeEventArgs e)
		{
            Logging.Logger.Log(100652);

            FlagCreator.Flag wCurrentFlag = (FlagCreator.Flag) e.TreeNode.Tag;
            switch (wCurrentFlag.TableLevel)
            {
                case TableLevel.Order:
                    _orderLevelChanged = true;
                    break;
                case TableLevel.Person:
                    _patientLevelChanged = true;
                    break;
                case TableLevel.Requested:
                    _rpLevelChanged = true;
                    break;
                case TableLevel.SPS:
                    _spsLevelChanged = true;
                    break;
                case TableLevel.PPS:
                    _ppsLevelChanged = true;
                    break;
                default:
                    break;
            }
			
			//Unregister from the check once every row has been updated once
            if (_orderLevelChanged && _patientLevelChanged && _rpLevelChanged && _spsLevelChanged && _ppsLevelChanged)
                ultraTree2.AfterCheck -= new Infragistics.Win.UltraWinTree.AfterNodeChangedEventHandler(ultraTree2_AfterCheck);
		}

		/// <summary>
		/// Detaches the change handler and disposes the tree before closing, and writes nothing.
		/// </summary>
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
            Logging.Logger.Log(100650);

            ultraTree2.AfterCheck -= new Infragistics.Win.UltraWinTree.AfterNodeChangedEventHandler(ultraTree2_AfterCheck);
            this.ultraTree2.Dispose();
            Close();
		}

        /// <summary>
        /// Toggles a check box on a left double-click, but only on enabled check-box nodes, so
        /// disabled partial flags stay as loaded. A node in the indeterminate state is left alone.
        /// </summary>
        private void ultraTree2_DoubleClick(object sender, System.EventArgs e)
        {
            if ((e as System.Windows.Forms.MouseEventArgs).Button == System.Windows.Forms.MouseButtons.Left)
            {
                Infragistics.Win.UltraWinTree.UltraTreeNode wNodeClicked = ultraTree2.GetNodeFromPoint((e as System.Windows.Forms.MouseEventArgs).Location);
                if (wNodeClicked != null && wNodeClicked.Enabled)
                {
                    if (wNodeClicked.Override.NodeStyle == Infragistics.Win.UltraWinTree.NodeStyle.CheckBox)
                    {
                        if (wNodeClicked.CheckedState == System.Windows.Forms.CheckState.Checked)
                            wNodeClicked.CheckedState = System.Windows.Forms.CheckState.Unchecked;
                        else if (wNodeClicked.CheckedState == System.Windows.Forms.CheckState.Unchecked)
                            wNodeClicked.CheckedState = System.Windows.Forms.CheckState.Checked;
                    }
                }
            }
        }

        /// <summary>
        /// Makes the node just checked the active and selected one, so the details box can follow
        /// the user's check.
        /// </summary>
        private void ultraTree2_AfterCheck_1(object sender, Infragistics.Win.UltraWinTree.NodeEventArgs e)
        {
            ultraTree2.ActiveNode = e.TreeNode;
            e.TreeNode.Selected = true;
        }
	}
}
