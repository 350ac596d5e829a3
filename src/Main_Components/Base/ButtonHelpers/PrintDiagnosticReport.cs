/*
 * Prints a diagnostic report, including one copy per carbon copy address, when a configured action
 * button runs on a diagnose form with print rules. PreAction stamps the report's print-rules
 * override flag. Once the parent form is found, the button's OnAction handler checks printer and
 * web method settings, resolves carbon copy addresses from the current data set container, and
 * prints through the reporting system. Afterwards it updates the status bar and can mark the
 * report as distributed. If printing was the only thing that made the form dirty, it clears that
 * state again.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Peripherals.Printing;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.r2Common.Word;
using Velneto.LandeTor.ReportingController;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.WorkItems;
using Velneto.LandeTor.UI.Main_Components.WorkItems.ButtonHelpers;
using Velneto.LandeTor.UI.Views;
using Velneto.LandeTor.UI.Main_Components.Base.ButtonHelpers;
using WordProxyInf;

/////////////////////////////////////////////////////////////////////////////
//
// PrintDiagnosticReport.cs - Hooks into the print call to do our
// Carbon Copy printing
//
/////////////////////////////////////////////////////////////////////////////
namespace Velneto.LandeTor.UI.Main_Components.Base.ButtonHelpers
{
  internal class PrintDiagnosticReport : ButtonHelper
  {
    /// <summary>
    /// When true, every print through this helper also marks the first report as distributed on the
    /// server.
    /// </summary>
    public bool DistributeOnPrint = false;


      public PrintDiagnosticReport(ActionButton aButton, bool aDistributeOnPrint)
      : base(aButton)
    {
      this.DistributeOnPrint = aDistributeOnPrint;
      // Disposal and PreAction hook up immediately; OnAction waits until the parent form is known.
      EventHelper.RegisterEvent((object) aButton, "Disposed", (Delegate) new EventHandler(aControl_Disposed));
      EventHelper.RegisterEvent((object) aButton, "PreAction", (Delegate) new EventHandler(aButton_PreAction));
    }
    private void aControl_Disposed(object sender, EventArgs e)
    {
      ActionButton actionButton = (ActionButton) sender;
      // Clearing both references and all of this helper's registrations releases the button and
      // form after disposal.
      this.mControl = (ActionButton) null;
      this.mForm = (ContextAwareForm) null;
      EventHelper.UnRegisterAllEvents((object) this);
    }

    protected override void Button_OnParentFound(object sender, EventArgs e)
    {
      // A non-null sender is taken as the parent form.
      if (sender != null)
        this.mForm = (ContextAwareForm) sender;
      EventHelper.RegisterEvent((object) this.mControl, "OnAction", (Delegate) new EventHandler(this.mControl_OnAction));
    }

    protected virtual void mControl_OnAction(object sender, EventArgs e)
    {
      //TR41958
      //Get the catpured data from the form and store it so that it appears in all carbon copies
      // generated
      bool blDataChanged = this.mForm.HasChanges;

      // Printing here needs an empty server printer name, a ContextAwareDiagnose form with
      // PrintRules on, and the button's web service method listed in PrintOnWebMethod; in any
      // other case the handler returns without printing.
      if (UserPreferenceContainer.getInstance().ServerPrinterName != "" ||
         !(this.mForm is ContextAwareDiagnose) ||
         !((this.mForm as ContextAwareDiagnose).PrintRules) ||
         (System.Array.IndexOf(UserPreferenceContainer.getInstance().PrintOnWebMethod, ((WebServiceActionButton) this.mControl).WebServiceMethod) <= -1))
        return;

        IReportingSystem reportingSystem = ReportingDirector.getInstance().ReportingSystem;
        try
        {
          DataSetContainer diagnoseDataSetContainer = this.mForm.CurrentContext.DSC;
          CarbonCopy carbonCopy = new CarbonCopy(false);
          // With more than one PPS row and at least one report row, addresses come from the report
          // key, or from every PPS key when that key is -1; otherwise they come from the whole
          // container.
          if (diagnoseDataSetContainer.ppsDetail != null && diagnoseDataSetContainer.ppsDetail.PPS.Count > 1 && (diagnoseDataSetContainer.reportDetail != null && diagnoseDataSetContainer.reportDetail.REPORT.Count > 0))
          {
            Logger.Log(new decimal(124766), "PPS.Count: " + diagnoseDataSetContainer.ppsDetail.PPS.Count + ", REPORT.Count: " + diagnoseDataSetContainer.reportDetail.REPORT.Count + ", REPORT[0].REPORT_KEY: " + diagnoseDataSetContainer.reportDetail.REPORT[0].REPORT_KEY);
            if (diagnoseDataSetContainer.reportDetail.REPORT[0].REPORT_KEY != decimal.MinusOne)
            {
              carbonCopy.SetCCAddressKeysByReportKey(diagnoseDataSetContainer.reportDetail.REPORT[0].REPORT_KEY);
            }
            else
            {
              // For example, three PPS rows give a three-element array of their PPS_KEY values.
              decimal[] numArray = new decimal[diagnoseDataSetContainer.ppsDetail.PPS.Count];
              for (int index = 0; index < numArray.Length; ++index)
                numArray[index] = diagnoseDataSetContainer.ppsDetail.PPS[index].PPS_KEY;
              carbonCopy.setCCAddressKeysByPPSKeys(numArray);
            }
          }
          else
          {
            carbonCopy.SetCCAddressKeys(diagnoseDataSetContainer);
          }
          Logger.Log(new decimal(124765), carbonCopy.GetCCAddressKeys().Count);
          // Carbon copy printing needs a CC field in the document map and at least one address;
          // otherwise a single plain copy is printed.
          if (ReportHelper.HasCCField(reportingSystem.DocumentMap) && carbonCopy.GetCCAddressKeys().Count > 0)
          {
            foreach (KeyValuePair<decimal, decimal> keyValuePair in carbonCopy.GetCCAddressKeys())
            {
              // For each address, the CC fields are filled and one copy goes to the default
              // printer; Undo then reverts the fill so the next address starts from the unfilled
              // document.
              ReportHelper.SetCCFields(reportingSystem, carbonCopy.GetAddress(keyValuePair.Key, keyValuePair.Value));
              PrintEngine.Print((IPrintingSystem) reportingSystem, PrintEngine.GetDefaultPrinter(), 1);
              reportingSystem.Undo();
            }
            string str = GUIIntercept.ApplyTranslation("Printed {0} at {1}");
            // The count shown equals the copies printed; three CC addresses show 3.
            RISShellView.getInstance().StatusBarUpdate(string.Format(str, (object) carbonCopy.GetCCAddressKeys().Count, (object) System.DateTime.Now.ToShortTimeString()), 1, false);
          }
          else
          {
            PrintEngine.Print((IPrintingSystem) reportingSystem, PrintEngine.GetDefaultPrinter(), 1);
            string str = GUIIntercept.ApplyTranslation("Printed {0} at {1}");
            RISShellView.getInstance().StatusBarUpdate(string.Format(str, (object) 1, (object) System.DateTime.Now.ToShortTimeString()), 1, false);
          }

          // Distribution uses the first report row's key.
          if (DistributeOnPrint)
          {
            ((ServiceWse)RISDataStore.getInstance()).setReportDistributed(this.mForm.CurrentContext.DSC.reportDetail.REPORT[0].REPORT_KEY);
          }

          // Filling and undoing CC fields can mark the form changed; if it was clean before, the
          // reporting system and the form are both reset to saved.
          if (!blDataChanged && this.mForm.HasChanges)
          {
            reportingSystem.Saved = true;
            this.mForm.HasChanges = false;
          }
        }
        finally
        {
          // Only the local reference is cleared; the reporting system instance itself stays with
          // ReportingDirector.
          reportingSystem = (IReportingSystem) null;
        }
    }

    protected virtual void ParentContextForm_BeforeDataSaved(object sender, EventArgs e)
    {
      DataSetContainer dataSetContainer = this.mForm.CurrentContext.DSC;
      if ((this.mForm as ContextAwareDiagnose).PrintRules)
      {
        dataSetContainer.reportDetail.REPORT[0].PRINT_RULES_GUI_OVERRIDE = "Y";
      }
      else
      {
        dataSetContainer.reportDetail.REPORT[0].PRINT_RULES_GUI_OVERRIDE = "N";
      }
    }

    private void ParentContextForm_DataCommitted(object sender, EventArgs e)
    {
      //TR41958
      //Get the catpured data from the form and store it so that it appears in all carbon copies
      // generated

      bool blDataChanged = this.mForm.HasChanges;

      if (UserPreferenceContainer.getInstance().ServerPrinterName != "" ||
         !((this.mForm as ContextAwareDiagnose).PrintRules))
        return;
      string strWebServiceMethod = ((WebServiceActionButton)this.mControl).WebServiceMethod;
      if (System.Array.IndexOf(UserPreferenceContainer.getInstance().PrintOnWebMethod, ((WebServiceActionButton)this.mControl).WebServiceMethod) > -1)
      {
        IReportingSystem reportingSystem = ReportingDirector.getInstance().ReportingSystem;
        try
        {
          DataSetContainer diagnoseDataSetContainer = this.mForm.CurrentContext.DSC;
          CarbonCopy carbonCopy = new CarbonCopy(false);
          if (diagnoseDataSetContainer.ppsDetail != null && diagnoseDataSetContainer.ppsDetail.PPS.Count > 0 && (diagnoseDataSetContainer.reportDetail != null && diagnoseDataSetContainer.reportDetail.REPORT.Count > 0))
            carbonCopy.SetCCAddressKeysByReportKey(diagnoseDataSetContainer.reportDetail.REPORT[0].REPORT_KEY);
          else
            carbonCopy.SetCCAddressKeys(diagnoseDataSetContainer);
          if (ReportHelper.HasCCField(reportingSystem.DocumentMap) && carbonCopy.GetCCAddressKeys().Count > 0)
          {
            foreach (KeyValuePair<decimal, decimal> keyValuePair in carbonCopy.GetCCAddressKeys())
            {
              ReportHelper.SetCCFields(reportingSystem, carbonCopy.GetAddress(keyValuePair.Key, keyValuePair.Value));
              PrintEngine.Print((IPrintingSystem) reportingSystem, PrintEngine.GetDefaultPrinter(), 1);
              reportingSystem.Undo();
            }
            string str = GUIIntercept.ApplyTranslation("Printed {0} at {1}");
            RISShellView.getInstance().StatusBarUpdate(string.Format(str, (object) carbonCopy.GetCCAddressKeys().Count, (object) System.DateTime.Now.ToShortTimeString()), 1, false);
          }
          else
          {
            PrintEngine.Print((IPrintingSystem) reportingSystem, PrintEngine.GetDefaultPrinter(), 1);
            string str = GUIIntercept.ApplyTranslation("Printed {0} at {1}");
            RISShellView.getInstance().StatusBarUpdate(string.Format(str, (object) 1, (object) System.DateTime.Now.ToShortTimeString()), 1, false);
          }
          
          if (DistributeOnPrint)
          {
            ((ServiceWse)RISDataStore.getInstance()).setReportDistributed(this.mForm.CurrentContext.DSC.reportDetail.REPORT[0].REPORT_KEY);
          }

          if (!blDataChanged && this.mForm.HasChanges)
          {
            reportingSystem.Saved = true;
            this.mForm.HasChanges = false;
          }
        }
        finally
        {
          reportingSystem = (IReportingSystem) null;
        }
      }
    }

    private void aButton_PreAction(object sender, EventArgs e)
    {
      // Does nothing after disposal, because disposal nulls mControl.
      if (this.mControl == null)
        return;
      // #95: set the "Print on Sign action" to yes or no depending on wether
      // the DiagnosisForm is a ContextAwareDiagnose with print rules or not
      DataSetContainer dataSetContainer = this.mForm.CurrentContext.DSC;
      // The first REPORT row gets "Y" only for a ContextAwareDiagnose with PrintRules on and "N"
      // for every other form, so the data set must already hold at least one report row.
      if (this.mForm is ContextAwareDiagnose &&
          (this.mForm as ContextAwareDiagnose).PrintRules)
      {
        dataSetContainer.reportDetail.REPORT[0].PRINT_RULES_GUI_OVERRIDE = "Y";
      }
      else
      {
        dataSetContainer.reportDetail.REPORT[0].PRINT_RULES_GUI_OVERRIDE = "N";
      }
    }
  }
}
