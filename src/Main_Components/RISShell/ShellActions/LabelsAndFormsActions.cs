/*
 * Shows the labels-and-forms dialog for one context, configured from the action's arguments:
 * output mode, printer, a copy count for one key, and whether to show printer properties. Only the
 * parameterless and single-context DoAction overloads are supported, and the parameterless one
 * uses the shell's current context.
 */
using System;
using System.Collections.Generic;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.MgmtRpts;
using Velneto.LandeTor.UI.Main_Components.RISShell.ShellActions;
using Velneto.LandeTor.UI.Main_Components.WorkList;
using Velneto.LandeTor.UI.Views;

namespace Velneto.LandeTor.UI.Main_Components.RISShell.ShellActions
{
    class LabelsAndFormsActions : IShellAction
    {
        private String mOutput = string.Empty;
        private String mPrinter = string.Empty;
        private String mCopies = string.Empty;
        private String mKey = string.Empty;
        private bool mPrinterProperties = false;

        public void Initialize(Dictionary<String, String> aArgs)
        {
            // Blank or whitespace-only values are ignored, so each field keeps its empty default.
            // Output is lowercased so the mode comparisons later do not depend on case.
            if (aArgs.ContainsKey("Output"))
            {
                if (aArgs["Output"].Trim() != "")
                    mOutput = aArgs["Output"].ToLower();
            }
            if (aArgs.ContainsKey("Printer"))
            {
                if (aArgs["Printer"].Trim() != "")
                    mPrinter = aArgs["Printer"];
            }
            if (aArgs.ContainsKey("Copies"))
            {
                if (aArgs["Copies"].Trim() != "")
                    mCopies = aArgs["Copies"];
            }
            if (aArgs.ContainsKey("Key"))
            {
                if (aArgs["Key"].Trim() != "")
                    mKey = aArgs["Key"];
            }

            // True only for a value equal to "true" ignoring case; an absent key or any other
            // value gives false.
            mPrinterProperties = aArgs.ContainsKey("PrinterProperties") && aArgs["PrinterProperties"].ToLower() == "true";
            
        }

        public void DoAction()
        {
            DoAction(RISShellView.getInstance().CurrentContext);
        }
        public void DoAction(List<RISContext> contexts)
        {
            throw new NotSupportedException();
        }

        public void DoAction(RISContext aContext)
        {
            automateLabelsAndForms(aContext);
        }

        public void DoAction(Boolean bDoGetData)
        {
            throw new NotSupportedException();
        }

        private void automateLabelsAndForms(RISContext context)
        {
            // A copy limit is set only when Key is given: Key "A" with Copies "3" gives {A: 3},
            // and Key "A" alone gives {A: 0}. Copies is read with int.Parse, so a non-numeric
            // value throws a FormatException.
            Dictionary<string, int> copyLimits = new Dictionary<string, int>();
            if (mKey != string.Empty)
            {
                copyLimits.Add(mKey, 0);
                if (mCopies != string.Empty)
                {
                    copyLimits[mKey] = int.Parse(mCopies);
                }
            }

            // Preview is the default, so an empty or unrecognized Output still opens a preview.
            LabelAndFormDialog.ActionType action = LabelAndFormDialog.ActionType.Preview;
            if (mOutput == "preview")
            {
                action = LabelAndFormDialog.ActionType.Preview;
            }
            else if (mOutput == "export")
            {
                action = LabelAndFormDialog.ActionType.Export;
            }
            else if (mOutput == "printer")
            {
                action = LabelAndFormDialog.ActionType.Print;
            }

            // The dialog is shown modally, so the action returns only after the user closes it.
            LabelAndFormDialog lblDlgEPP = new LabelAndFormDialog(new RISContext[] { context }, copyLimits, action, mPrinter, mPrinterProperties);
            if (lblDlgEPP != null && !lblDlgEPP.IsDisposed && !lblDlgEPP.Disposing)
            {
                lblDlgEPP.ShowDialog();                
            }                        
        }
    }
}
