/*
 * Prints a lay letter during a save when the mammography assessment's BIRADS category is flagged
 * for immediate printing. Each PreAction subscribes the helper to the form's before-save, commit
 * and commit-failure events. The before-save step picks the BIRADS key for the configured
 * mammography flow and, for print-immediately categories, turns off async saving. It then opens a
 * document picker for the lay letter type, printing directly when exactly one document matches. A
 * successful commit distributes the pending document and a failed one aborts it; both unsubscribe
 * the handlers and restore async saving if it was turned off.
 */
using System;
using System.Windows.Forms;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Reporting;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.WorkItems;
using Velneto.LandeTor.UI.Main_Components.WorkItems.ButtonHelpers;
using Velneto.LandeTor.UI.Main_Components.Base.ButtonHelpers;
using Velneto.LandeTor.Configuration;

/////////////////////////////////////////////////////////////////////////////
//
// PrintLayLetterHelper.cs - This button helper intercepts the print/distribute
// events to factor in the lay letter printing
//
/////////////////////////////////////////////////////////////////////////////
namespace Velneto.LandeTor.UI.Main_Components.Base.ButtonHelpers
{
  internal class PrintLayLetterHelper : ButtonHelper
  {
    /// <summary>
    /// Dialog from the latest save that needed a lay letter; the commit handlers distribute or
    /// abort its pending document, and disposal closes it.
    /// </summary>
    private DocumentPickerDialog wDocPrintDialog = null;
    /// <summary>
    /// Set only when this helper turned async save off, so the commit handlers restore
    /// AllowAsyncSave only in that case.
    /// </summary>
    private bool mBlnAsyncSaveWasTempDisabled = false;
    
    public PrintLayLetterHelper(ActionButton aButton)
      : base(aButton)
    {
      EventHelper.RegisterEvent((object)aButton, "Disposed", new EventHandler(this.aControl_Disposed));
      EventHelper.RegisterEvent((object)aButton, "PreAction", new EventHandler(this.aButton_PreAction));
    }

    private void aButton_PreAction(object sender, EventArgs e)
    {
      if (this.mControl != null)
      {
        // Save handlers are attached for each action and removed by whichever commit outcome
        // fires.
        EventHelper.RegisterEvent((object) mControl.ParentContextForm, "BeforeDataSaved", new EventHandler(ParentContextForm_BeforeDataSaved));
        EventHelper.RegisterEvent((object) mControl.ParentContextForm, "DataCommitted", new EventHandler(ParentContextForm_DataCommitted));
        EventHelper.RegisterEvent((object) mControl.ParentContextForm, "DataCommitFailed", new EventHandler(ParentContextForm_DataCommitFailed));
      }
    }

    private void aControl_Disposed(object sender, EventArgs e)
    {
      ActionButton actionButton = (ActionButton)sender;
      this.mControl = (ActionButton)null;
      this.mForm = (ContextAwareForm)null;
      EventHelper.UnRegisterAllEvents((object)this);
      // The dialog is closed and disposed unless it is already disposing.
      if (wDocPrintDialog != null && !wDocPrintDialog.Disposing)
      {
        wDocPrintDialog.viewerclose();
        wDocPrintDialog.Dispose();
      }
    }

    private void ParentContextForm_DataCommitFailed(object sender, EventArgs e)
    {
      // A failed commit aborts the pending lay letter instead of distributing it.
      if (wDocPrintDialog != null)
        wDocPrintDialog.AbortPendingDocument();
      EventHelper.UnRegisterEvent((object)mControl.ParentContextForm, "BeforeDataSaved", new EventHandler(ParentContextForm_BeforeDataSaved));
      EventHelper.UnRegisterEvent((object)mControl.ParentContextForm, "DataCommitted", new EventHandler(ParentContextForm_DataCommitted));
      EventHelper.UnRegisterEvent((object)mControl.ParentContextForm, "DataCommitFailed", new EventHandler(ParentContextForm_DataCommitFailed));
      if (mBlnAsyncSaveWasTempDisabled)
      {
        mBlnAsyncSaveWasTempDisabled = false;
        mForm.AllowAsyncSave = true;
      }
    }

    private void ParentContextForm_DataCommitted(object sender, EventArgs e)
    {
      // A successful commit distributes the pending lay letter.
      if (wDocPrintDialog != null)
        wDocPrintDialog.DistributePendingDocument();
      EventHelper.UnRegisterEvent((object)mControl.ParentContextForm, "BeforeDataSaved", new EventHandler(ParentContextForm_BeforeDataSaved));
      EventHelper.UnRegisterEvent((object)mControl.ParentContextForm, "DataCommitted", new EventHandler(ParentContextForm_DataCommitted));
      EventHelper.UnRegisterEvent((object)mControl.ParentContextForm, "DataCommitFailed", new EventHandler(ParentContextForm_DataCommitFailed));
      if (mBlnAsyncSaveWasTempDisabled)
      {
        mBlnAsyncSaveWasTempDisabled = false;
        mForm.AllowAsyncSave = true;
      }
    }

    protected virtual void ParentContextForm_BeforeDataSaved(object sender, EventArgs e)
    {
      // Because && binds tighter than ||, this proceeds for US_MM when the first PPS row has a
      // BIRADS key, or for MF_US_MM when the first final assessment has one.
      if (((SystemConfiguration)GUIConfiguration.getInstance()).MammographyFlowInUse == "US_MM" &&
          !this.mForm.CurrentContext.DSC.ppsDetail.PPS[0].IsBIRADS_KEYNull() ||
          (((SystemConfiguration)GUIConfiguration.getInstance()).MammographyFlowInUse == "MF_US_MM" &&
          this.mForm.CurrentContext.DSC.findingDetail != null &&
          this.mForm.CurrentContext.DSC.findingDetail.FINAL_ASSESMENT.Count > 0 &&
          !this.mForm.CurrentContext.DSC.findingDetail.FINAL_ASSESMENT[0].IsBIRADS_KEYNull()))
      {
        Birads birads = new Birads();
        birads = (Birads)RISDataStore.getInstance().getLookupTable(birads.DataSetName);
        // Starts at the most negative decimal; the outer condition guarantees that one of the two
        // branches below replaces it.
        decimal birad_key = new decimal(-1, -1, -1, true, 0);

        if (((SystemConfiguration)GUIConfiguration.getInstance()).MammographyFlowInUse == "US_MM")
          birad_key = this.mForm.CurrentContext.DSC.ppsDetail.PPS[0].BIRADS_KEY;
        else if (((SystemConfiguration)GUIConfiguration.getInstance()).MammographyFlowInUse == "MF_US_MM")
          birad_key = this.mForm.CurrentContext.DSC.findingDetail.FINAL_ASSESMENT[0].BIRADS_KEY;

        Birads.BIRADSRow currentBirads = birads.BIRADS.FindByBIRADS_KEY(birad_key);
        // Only categories with PRINT_IMMEDIATELY set to "Y" print a letter.
        if (currentBirads != null && currentBirads.PRINT_IMMEDIATELY == "Y")
        {
          // Async save is switched off only if it was on, and the flag records that for the commit
          // handlers.
          if (mForm.AllowAsyncSave)
          {
            mBlnAsyncSaveWasTempDisabled = true;
            mForm.AllowAsyncSave = false;
          }
          // An earlier lay letter dialog is closed and disposed before it is replaced.
          if (wDocPrintDialog != null && wDocPrintDialog._DocumentTypeFilter == ((SystemConfiguration)GUIConfiguration.getInstance()).DocumentTypeLayLetter)
          {
            wDocPrintDialog.viewerclose();
            wDocPrintDialog.Dispose();
          }
          wDocPrintDialog = new DocumentPickerDialog(this.mForm.CurrentContext.DSC, ((SystemConfiguration)GUIConfiguration.getInstance()).DocumentTypeLayLetter, false, false, this.mForm.CurrentContext, true);
          // The new dialog can already be disposed after construction, so every later use checks
          // IsDisposed.
          if (!wDocPrintDialog.IsDisposed)
          {
            // With exactly one matching document it prints directly and shows the picker only if
            // that print returns false; any other row count goes straight to the picker.
            if (wDocPrintDialog._FlatPSCDocuments.Rows.Count == 1)
            {
              if (!wDocPrintDialog.PrintFirstPSCDoc())
              {
                if (!wDocPrintDialog.IsDisposed)
                {
                  wDocPrintDialog.ShowDialog((IWin32Window)this.mForm);
                }
              }
            }
            else
            {
              if (!wDocPrintDialog.IsDisposed)
              {
                wDocPrintDialog.ShowDialog((IWin32Window)this.mForm);
              }
            }
          }
        }
      }
    }
  }
}
