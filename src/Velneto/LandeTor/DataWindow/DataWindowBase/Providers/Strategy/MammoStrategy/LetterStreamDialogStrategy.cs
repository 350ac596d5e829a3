/*
 * Creates a LetterStreamDialog for the patient after a save that was started by one of a
 * configured set of action buttons, provided the study's procedure codes map to at least one
 * imaging category. PerformStrategy walks up from the data window to its ContextAwareForm. It
 * hooks DataCommitted and FormClosed on that form, and PreAction on every WebServiceActionButton
 * beneath it. PreAction records the clicked button. DataCommitted matches the button's
 * AccessibleName against BUTTON_LIST and then clears the record, and FormClosed removes the hooks
 * again.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Velneto.LandeTor.DataWindow.DataWindowBase.Providers;
using Velneto.LandeTor.DataWindow.DataWindowBase;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.WorkItems;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.UI.Main_Components.LetterStream;

namespace Velneto.LandeTor.DataWindow.DataWindowBase.Providers.Strategy.MammoStrategy
{
	/// <summary>
	/// BUTTON_LIST is a text box whose Text holds the comma-separated accessible names of the
	/// buttons that lead to the dialog.
	/// </summary>
	[RequiredParameterAttribute("BUTTON_LIST", typeof(TextBox))]
	class LetterStreamDialogStrategy : IStrategy
	{
		public static string Identifier = "LetterStreamDialogStrategy";

		Dictionary<string, Control> mParametersByParamName = null;
		
		/// <summary>
		/// Set by button_PreAction before the button acts; read and then cleared in
		/// ParentForm_DataCommitted.
		/// </summary>
		WebServiceActionButton mButtonClicked = null;
		decimal mSiteWorklistKey = decimal.MinValue;
		DataWindow mDW = null;
		ContextAwareForm mParentForm = null;
		/// <summary>
		/// Kept so that FormClosed can remove the PreAction handler from the same buttons
		/// PerformStrategy registered it on.
		/// </summary>
		List<Control> FoundControls = null;

		public void PerformStrategy(DataWindow dw, Control sender)
		{
            // If no ContextAwareForm contains the data window, nothing is registered and the call
            // ends quietly.
            mParentForm = FindParent(dw);
            mDW = dw;

            if (mParentForm != null)
            {
				EventHelper.RegisterEvent(mParentForm, "DataCommitted", new EventHandler(ParentForm_DataCommitted));
				EventHelper.RegisterEvent(mParentForm, "FormClosed", new FormClosedEventHandler(ParentForm_FormClosed));

				FoundControls = new List<Control>();
				// Searches the whole control tree of the form, not just its direct children.
				FindWebServiceActionButtons(mParentForm, ref FoundControls);
                for (int i = 0; i < FoundControls.Count; i++)
				{
                    EventHelper.RegisterEvent(((ActionButton)FoundControls[i]), "PreAction", new EventHandler(button_PreAction));
				}
            }
		}

		public void LoadParameters(Dictionary<string, Control> parameters)
		{
			mParametersByParamName = parameters;
		}

        /// <summary>
        /// Walks Parent links from the given control and returns the first ContextAwareForm found,
        /// which can be the control itself. Returns null when the top is reached without one.
        /// </summary>
        private ContextAwareForm FindParent(Control aCtr)
        {
            if (aCtr == null)
            {
                return null;
            }

            if (aCtr is ContextAwareForm)
            {
                return (ContextAwareForm)aCtr;
            }
            else
            {
                return FindParent(aCtr.Parent);
            }
        }

		private void FindWebServiceActionButtons(Control aCtr, ref List<Control> FoundControls)
		{
			// Returns at a leaf control. Each child is tested and then searched recursively, and
			// Contains keeps a button from being added twice.
			if (aCtr == null || aCtr.Controls.Count == 0) return;

			foreach (Control c in aCtr.Controls)
			{
				if (c is WebServiceActionButton)
				{
					if (!FoundControls.Contains(c))
					{
						FoundControls.Add(c);
					}
				}
				FindWebServiceActionButtons(c, ref FoundControls);
			}
		}

        private void button_PreAction(object sender, EventArgs e)
        {
			mButtonClicked = (WebServiceActionButton)sender;
        }

		private void ParentForm_DataCommitted(object sender, EventArgs e)
		{
			if (mButtonClicked != null)
			{
				// Example: a Text of "Save, Sign" gives "Save" and " Sign". Each entry is trimmed
				// and both sides are upper-cased, so an AccessibleName of "sign" matches the
				// second entry.
				string[] buttonList = mParametersByParamName["BUTTON_LIST"].Text.Split(',');
				for (int i = 0; i < buttonList.Length; i++)
				{
                    // A button without an AccessibleName never matches.
                    if (mButtonClicked.AccessibleName != null && mButtonClicked.AccessibleName.ToUpper() == buttonList[i].ToUpper().Trim())
					{
                        RISContext ctx = GetRISContext(e);
                        DataSetContainer dsc = ctx.DSC;
                       
                        // Without SPS detail the study cannot be checked, so the event is logged
                        // and no dialog is created.
                        if (dsc.spsDetail == null)
                        {
                            Logging.Logger.Log(124147, "LetterStreamDialogStrategy - spsDetail is null");
                            return;
                        }

                        // With no SPS rows the category check is skipped and the dialog is still
                        // created.
                        if (dsc.spsDetail.SPS.Count > 0)
                        {
                            List<decimal> spsCodeKeysForStudy = new List<decimal>();
                            for (int i1 = 0; i1 < dsc.spsDetail.SPS.Rows.Count; i1++)
                            {
                                spsCodeKeysForStudy.Add(dsc.spsDetail.SPS[i1].SPS_CODE_KEY);
                            }
                            MammoHelper helper = new MammoHelper();
                            // The SPS_CODE_KEY of each row is collected and looked up. An empty
                            // result is logged and returns without a dialog.
                            List<decimal> imagingCategoriesForStudy = helper.GetImagingCategories(spsCodeKeysForStudy);
                            if (imagingCategoriesForStudy.Count == 0)
                            {
                                Logging.Logger.Log(124147, "LetterStreamDialogStrategy - study does not exist in the imaging category lookup");
                                return;
                            }
                        }
						
						LetterStreamDialog ldg = new LetterStreamDialog(dsc.patientDetail, true);				
                        
						// Stops at the first matching entry, so a name listed twice does not
						// create a second dialog.
						break;
					}
				}
			}
            //since the button list is static and this form may have been reloaded due to edits,
            //the button and its click event handler may have been lost, so reset the button and
            //the click event each time they are handled
			mButtonClicked = null;
		}

		private void ParentForm_FormClosed(object sender, FormClosedEventArgs e)
		{
            EventHelper.UnRegisterEvent(mParentForm, "DataCommitted", new EventHandler(ParentForm_DataCommitted));
            EventHelper.UnRegisterEvent(mParentForm, "FormClosed", new FormClosedEventHandler(ParentForm_FormClosed));
            // FoundControls is set whenever this handler is registered, since both happen only
            // after PerformStrategy finds a parent form.
            for (int i = 0; i < FoundControls.Count; i++)
            {
                EventHelper.UnRegisterEvent(((ActionButton)FoundControls[i]), "PreAction", new EventHandler(button_PreAction));
            }
        }

        /// <summary>
        /// Casts the event arguments to ContextAwareFormSavedEventArgs to reach the saved
        /// RISContext; a null argument yields null.
        /// </summary>
        protected RISContext GetRISContext(EventArgs e)
        {
            RISContext ctx = null;

            ContextAwareFormSavedEventArgs ea = e as ContextAwareFormSavedEventArgs;

            if (e != null)
            {
                ctx = ea.Context;
            }
            return ctx;
        }
    }
}
