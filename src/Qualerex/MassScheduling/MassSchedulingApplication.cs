/*
 * Implements a shell action that opens a mass scheduling window for one screening group type.
 * Initialize must be called before DoAction, because DoAction reads the stored arguments. The
 * optional ScreeningGroupTypeKey argument is parsed and checked against the MassScreeningType
 * lookup table. If an MDI child of the main shell already shows that key, it is brought to the
 * front; otherwise a new CompositeUI application is run for it. The other DoAction overloads throw
 * NotSupportedException.
 */
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.Lib.LogWriter;
using LogManager = Velneto.LandeTor.Lib.LogWriter.LogManager;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Login;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.RISShell.ShellActions;
using Velneto.LandeTor.UI.Views;
using log4net;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.SmartParts;
using Microsoft.Practices.CompositeUI.WinForms;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Qualerex.CompositeUI.Common;
using System.Linq;

namespace Qualerex.MassScheduling
{
        public class MassSchedulingApplication : IShellAction
        {
            /// <summary>
            /// This logger receives the errors raised while the screening group type is validated.
            /// </summary>
            public static readonly ILog massLogger = LogManager.GetCachedLogger("r2ui.MassSchedulingApplication");

            private Dictionary<string, string> mArgs = null;
            public MassSchedulingApplication()
            {
            }

            public void Initialize(Dictionary<string, string> aArgs)
            {
                mArgs = aArgs;
            }

            public void DoAction(List<RISContext> contexts)
            {
                throw new NotSupportedException();
            }

            public void DoAction()
            {
                RISContext context = null;
                // The parameterless overload passes a null context, and the context argument is
                // not read by the overload it calls.
                DoAction(context);
            }

            public void DoAction(bool bDoGetData)
            {
                throw new NotSupportedException();
            }

            public void DoAction(RISContext context)
            {
                // The key stays -1 when the argument is missing, null or empty, and that -1 is
                // then used to match existing windows and to start the application.
                decimal screeningGroupTypeKey = -1;
                if (mArgs.ContainsKey("ScreeningGroupTypeKey") &&
                    mArgs["ScreeningGroupTypeKey"] != null &&
                    mArgs["ScreeningGroupTypeKey"] != string.Empty)
                {
                    try
                    {
                        // A value such as "abc" makes Parse throw, which leads to the catch below.
                        // A lookup failure inside this block is caught the same way.
                        screeningGroupTypeKey = Decimal.Parse(mArgs["ScreeningGroupTypeKey"]);

                        MassScreeningType masScreeningType = new MassScreeningType();
                        masScreeningType = (MassScreeningType)RISDataStore.getInstance().getLookupTable(masScreeningType.DataSetName);

                        // For a key of 12, the filter is "SCREENING_GROUP_TYPE_KEY=12 AND ACTIVE =
                        // 'Y'", so an inactive or unknown type gives 0 rows and is rejected.
                        var mstrows = masScreeningType.MASS_SCREENING_GROUP_TYPE.Select("SCREENING_GROUP_TYPE_KEY=" + screeningGroupTypeKey + " AND ACTIVE = 'Y'");

                        // Exactly one active row is required. Zero or several rows show a message
                        // and log the count.
                        if (mstrows.Count() != 1)
                        {
                            MessageBoxCS.Show("There was a problem loading the screening group type. Please contact your administrator.", true);
                            massLogger.Error(String.Format("There was a problem loading the screening group type. Please contact your administrator. mstrows.Count = {0}", mstrows.Count()));
                            return;
                        }

                    }
                    catch (Exception ex)
                    {
                        MessageBoxCS.Show("The screening group type isn't in the correct format. Please contact your administrator.", true);
                        massLogger.Error(string.Format("There was a problem loading the screening group type. Please contact your administrator."), ex);
                        return;
                    }
                }

                MassSchedulingShell screeningResultsDialogForm = null;
                // The variable is reassigned on every pass. Only a MassSchedulingShell whose
                // ScreeningGroupTypeKey equals the requested key is activated, and the method then
                // returns without starting a second window.
                foreach (Form childForm in RISShellView.getInstance().MdiChildren)
                {
                    screeningResultsDialogForm = childForm as MassSchedulingShell;
                    if (screeningResultsDialogForm != null && screeningResultsDialogForm.ScreeningGroupTypeKey == screeningGroupTypeKey)
                    {
                        screeningResultsDialogForm.Activate();
                        return;
                    }
                }
                // if we got here - the screening group type Mass Screening Group should be loaded in CompositeUI interface.
                WindowsFormsMassSchedulingApplication<MassSchedulingWorkItem, MassSchedulingShell> wfa =
                    new WindowsFormsMassSchedulingApplication<MassSchedulingWorkItem, MassSchedulingShell>("MassSchedulingCatalog.xml", screeningGroupTypeKey);
                // The catalog file and the key are passed to the application, which stores the key
                // on the new shell.
                wfa.Run();
                
            }
        }
    }
