/*
 * Protocol window that shows the "Protocoling" data window and wires its navigation and save
 * buttons. The constructor builds the controls, attaches Next and Previous helpers to their
 * buttons and subscribes to the inherited ready and context-change events and to Load. On ready it
 * may pop up the scanned order; on Load it adjusts the Next image for right-to-left users and
 * registers keyboard shortcut targets; each context change retitles the window with the patient
 * identifier.
 */
using System;
using System.Windows.Forms;
using Velneto.LandeTor.UI.Main_Components.WorkItems;
using Microsoft.Practices.CompositeUI;
using Velneto.LandeTor.r2Common;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.r2Common.RISShortcuts;
using Velneto.LandeTor.UI.Main_Components.Base.ButtonHelpers;
using Velneto.LandeTor.r2Common.ControlIntercept;

namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers
{
  public partial class ContextAwareProtocol : ContextAwareForm
  {
    public static readonly string FactoryIdentifier = "Protocol";

    public ContextAwareProtocol()
    {
      InitializeComponent();

      NavBarTag = "Protocol";
     
      // The helpers are not kept in fields; only their constructors run here, with the flags
      // passed as they stand.
      new NextHelper(btnNext, true, false, true, false, false);

      new PreviousHelper(btnPrevious, true, false, true, false, false);
    
      OnContextChanged += new ContextChanged(ContextAwareDiagnose_OnContextChanged);
      
      OnReady += new EventHandler(ContextAwareProtocol_OnReady);

      Load += new EventHandler(ContextAwareProtocol_Load);
    }
    private void ContextAwareProtocol_OnReady(object sender, EventArgs e)
    {
      // All three checks must pass: the action parameter must exist, its value must lower-case to
      // "true" (so "True" or "TRUE" also match), and the user preference must be on.
      if (RisActionParams.ContainsKey("AutoPopupOrderScanRequisition"))
      {
        if (RisActionParams["AutoPopupOrderScanRequisition"].ToLower() == "true")
        {
          if (UserPreferenceContainer.getInstance().AutoPopupScannedOrderJustificationNProtocoling)
          {
            AutoPopupScannedOrder();
          }
        }
      }
    }
    private void ContextAwareProtocol_Load(object sender, EventArgs e)
    {
      if (UserPreferenceContainer.getInstance().RightToLeftSetting)
      {
        // RotateFlip changes the image in place, mirroring only the Next button's background;
        // Previous keeps its image.
        btnNext.BackgroundImage.RotateFlip(System.Drawing.RotateFlipType.RotateNoneFlipX);
      }
      BuildShortcutsDictionary();
    }

    /// <summary>
    /// Indexer assignment replaces any existing entry for an action instead of throwing, so running
    /// this again is harmless. The four history options share one target, as do both tab clicks.
    /// </summary>
    private void BuildShortcutsDictionary()
    {
      cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.optionsShow1] = mPatientHistoryControl;
      cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.optionsShowStudy] = mPatientHistoryControl;
      cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.optionsShowOrders] = mPatientHistoryControl;
      cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.optionsShowBoth] = mPatientHistoryControl;
      cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.clickPH] = ultraDockManager1;
      cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.clickTab1] = dataWindowContainer1;
      cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.clickTab2] = dataWindowContainer1;
      cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.clickPrev] = btnPrevious;
      cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.clickNext] = btnNext;
      cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.closeWindow] = cancel1;
      cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.saveForm] = ok1;
    }

    public override void AdjustButtonsLocationForPH()
    {
      // Sizes the pane to the button strip's height plus one pixel (31 from the designer gives
      // 32), keeping its width. Height is read before the strip is moved into pnlBottomButtons and
      // set to fill it.
      ultraDockManager1.PaneFromControl(pnlBottomButtons).DockAreaPane.Size = new System.Drawing.Size(ultraDockManager1.PaneFromControl(pnlBottomButtons).DockAreaPane.Size.Width, flowLayoutPanel1.Height+1);
      this.pnlBottomButtons.Controls.Add(this.flowLayoutPanel1);
      flowLayoutPanel1.Dock = DockStyle.Fill;
    }

    private void ContextAwareDiagnose_OnContextChanged(RISContext aContext)
    {
      // Translating the format first keeps the {0} placeholder, so any translated title still
      // receives the patient identifier.
      string diagnoseFormat = GUIIntercept.ApplyTranslation("Protocol: {0}");
      this.Text = String.Format(diagnoseFormat, CurrentContext.PatientIdentifier);
    }
  }
}
