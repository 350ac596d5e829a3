/*
 * Sets flags on orders either directly through the data store or through the Set Flags dialog,
 * then reads back what the worklist row shows. FlagSignature reads a row's flag icons as a number,
 * and the row's colours are read from its Appearance, so the tests check both without comparing
 * images. Dialogs are driven by handlers that act only on the expected form and answer OK to any
 * other. The exclusion test changes a stored user preference and restores it in a finally block,
 * so later runs see the flag again.
 */
using System;
using System.Drawing;
using System.Linq;
using Infragistics.Win.UltraWinGrid;
using RIS.Tests.Support;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.UI.Flags;
using Velneto.LandeTor.UI.Main_Components.Flags;
using Velneto.LandeTor.r2Common.User_Preferences;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components.WorkList;
using Xunit;
using static RIS.Tests.Support.Members;

namespace RIS.Tests.Worklists
{
    /// <summary>Worklist flags: the icons and colours of the flags set on a row, and the flags a user hides on a worklist.</summary>
    public class FlagTests
    {
        [Fact]
        public void A_flag_set_on_an_order_shows_on_its_row_until_the_user_excludes_it_on_the_worklist()
        {
            BaseWorkListForm form = WorklistTab.Open("Ordered WL", Session.Scheduler);
            // NewStudy returns the study's SPS ID. Study looks up its record to reach ORDER_KEY,
            // because flags are set on the order.
            decimal sps = WorklistTab.NewStudy(204, "XR Wrist 3004");
            RISDataStore.getInstance().setOrderFlags(Convert.ToDecimal(WorklistTab.Study(sps)["ORDER_KEY"]), 1);
            WorklistTab.Select(form, sps);
            Assert.Equal(1UL, FlagSignature(form, sps));

            // The whole exclusion string is kept so the finally block can put back exactly what
            // was there, including entries for other worklists.
            string before = UserPreferenceContainer.getInstance().FlagExclusions;
            try
            {
                using (new Dialogs(f =>
                {
                    if (f is ExcludeFlagsForm)
                    {
                        // Unchecking node "1" in the tree excludes that flag; the node key is the
                        // same value given to setOrderFlags above.
                        AllControls(f).OfType<Infragistics.Win.UltraWinTree.UltraTree>().Single().GetNodeByKey("1").CheckedState = System.Windows.Forms.CheckState.Unchecked;
                        AllControls(f).OfType<System.Windows.Forms.Button>().Single(b => b.Text == "OK").PerformClick();
                    }
                    return System.Windows.Forms.DialogResult.OK;
                }))
                {
                    // The nav bar command is launched as a user would launch it, and the handler
                    // above fills the dialog it opens.
                    Velneto.LandeTor.UI.Main_Components.RISShell.Nav_Bars___New.Control.NavItemLauncher.Instance.Launch("Exclude Flags");
                    WorklistTab.Pump(500);
                }
                // The preference maps the worklist name to its excluded flags, here Ordered WL to
                // 1.
                Assert.Equal(1UL, new UserPrefDictionaryHelper(UserPreferenceContainer.getInstance().FlagExclusions).GetValueFromKey("Ordered WL"));
                // With the flag excluded, the row's flags cell shows no icon, which FlagSignature
                // reads as 0.
                WorklistTab.Until(() => FlagSignature(form, sps) == 0UL);
            }
            finally
            {
                // Restoring and saving the preference keeps the exclusion from outliving the test,
                // even when an assertion above fails.
                UserPreferenceContainer.getInstance().FlagExclusions = before;
                UserPreferenceContainer.getInstance().saveUserPreferences(true);
            }
        }

        [Fact]
        public void A_flag_filter_keeps_the_rows_that_carry_the_flag()
        {
            BaseWorkListForm form = WorklistTab.Open("Ordered WL", Session.Scheduler);
            decimal flagged = WorklistTab.NewStudy(205, "XR Elbow 3005");
            decimal plain = WorklistTab.NewStudy(205, "XR Elbow 3006");
            RISDataStore.getInstance().setOrderFlags(Convert.ToDecimal(WorklistTab.Study(flagged)["ORDER_KEY"]), 1);
            WorklistTab.Select(form, flagged);
            UltraGridColumn flags = form.WorkListControl.ultraGrid1.DisplayLayout.Bands[0].Columns["flags"];

            // Contains and DoesNotContain take a flag value. Equals takes the text (Blanks) for
            // rows without a flag, or (NonBlanks) for rows with any flag.
            Assert.True(new FlagFilterCondition(flags, FilterComparisionOperator.Contains, 1UL).MeetsCriteria(Row(form, flagged)));
            Assert.False(new FlagFilterCondition(flags, FilterComparisionOperator.Contains, 1UL).MeetsCriteria(Row(form, plain)));
            Assert.False(new FlagFilterCondition(flags, FilterComparisionOperator.DoesNotContain, 1UL).MeetsCriteria(Row(form, flagged)));
            Assert.True(new FlagFilterCondition(flags, FilterComparisionOperator.Equals, "(Blanks)").MeetsCriteria(Row(form, plain)));
            Assert.False(new FlagFilterCondition(flags, FilterComparisionOperator.Equals, "(Blanks)").MeetsCriteria(Row(form, flagged)));
            Assert.True(new FlagFilterCondition(flags, FilterComparisionOperator.Equals, "(NonBlanks)").MeetsCriteria(Row(form, flagged)));
        }

        [Fact]
        public void The_set_flags_dialog_sets_the_checked_flag_and_its_row_colour_on_the_selected_order_and_view_flags_shows_it()
        {
            BaseWorkListForm form = WorklistTab.Open("Ordered WL", Session.Scheduler);
            decimal sps = WorklistTab.NewStudy(204, "XR Thumb 3019");
            WorklistTab.Select(form, sps);

            using (Dialogs dialogs = new Dialogs(f =>
            {
                if (f is SetFlagsForm)
                {
                    // Checking node "1" in the Set Flags tree and pressing OK sets that flag on
                    // the selected order.
                    AllControls(f).OfType<Infragistics.Win.UltraWinTree.UltraTree>().Single().GetNodeByKey("1").CheckedState = System.Windows.Forms.CheckState.Checked;
                    AllControls(f).OfType<System.Windows.Forms.Button>().Single(b => b.Text == "OK").PerformClick();
                }
                return System.Windows.Forms.DialogResult.OK;
            }))
            {
                Velneto.LandeTor.UI.Main_Components.RISShell.Nav_Bars___New.Control.NavItemLauncher.Instance.Launch("Set Flags");
                WorklistTab.Pump(500);
                // Only the Set Flags dialog came up while the command ran.
                Assert.Single(dialogs.Seen);
            }
            // The row is read until its icons show the flag, since the grid need not update within
            // the command.
            WorklistTab.Until(() => FlagSignature(form, sps) == 1UL);
            // ToArgb compares only the colour values, because Color equality also compares how the
            // colour was made, such as by name.
            Assert.Equal(Color.FromArgb(255, 200, 200).ToArgb(), Row(form, sps).Appearance.BackColor.ToArgb());

            WorklistTab.Select(form, sps);
            // Indeterminate is not a state the tree is expected to report, so the assertion fails
            // if the View Flags form never came up.
            System.Windows.Forms.CheckState shown = System.Windows.Forms.CheckState.Indeterminate;
            using (new Dialogs(f =>
            {
                if (f is ViewFlagsForm)
                {
                    // The handler only reads the node's state and answers the form with OK.
                    shown = AllControls(f).OfType<Infragistics.Win.UltraWinTree.UltraTree>().Single().GetNodeByKey("1").CheckedState;
                }
                return System.Windows.Forms.DialogResult.OK;
            }))
            {
                Velneto.LandeTor.UI.Main_Components.RISShell.Nav_Bars___New.Control.NavItemLauncher.Instance.Launch("View Flags");
                WorklistTab.Pump(500);
            }
            Assert.Equal(System.Windows.Forms.CheckState.Checked, shown);
        }

        [Fact]
        public void A_row_with_two_coloured_flags_takes_the_colours_of_the_rule_first_in_priority()
        {
            BaseWorkListForm form = WorklistTab.Open("Ordered WL", Session.Scheduler);
            decimal sps = WorklistTab.NewStudy(205, "XR Knee 3032");
            // The value 3 is stored as the order's flags, and the row's signature must come back
            // as the same value.
            RISDataStore.getInstance().setOrderFlags(Convert.ToDecimal(WorklistTab.Study(sps)["ORDER_KEY"]), 3);
            WorklistTab.Select(form, sps);

            Assert.Equal(3UL, FlagSignature(form, sps));
            // The back colour is not the 255,200,200 that flag 1 alone gets in the Set Flags test,
            // so one rule's colours win, and the fore colour comes from that same rule.
            Assert.Equal(Color.FromArgb(255, 255, 200).ToArgb(), Row(form, sps).Appearance.BackColor.ToArgb());
            Assert.Equal(Color.FromArgb(128, 0, 0).ToArgb(), Row(form, sps).Appearance.ForeColor.ToArgb());
        }

        private static UltraGridRow Row(BaseWorkListForm aForm, decimal aSPSID)
        {
            // First throws when the study is not among the grid's top-level rows.
            return aForm.WorkListControl.ultraGrid1.Rows.Cast<UltraGridRow>().First(r => Convert.ToDecimal(r.Cells["SPS_ID"].Value) == aSPSID);
        }

        /// <summary>The signature of the flag icons that the row's flags cell shows.</summary>
        private static ulong FlagSignature(BaseWorkListForm aForm, decimal aSPSID)
        {
            // The flags cell holds a Bitmap whose Tag carries the signature. A null Tag converts
            // to 0, the value the exclusion test waits for. A cell value that is not a Bitmap
            // makes the cast throw.
            return Convert.ToUInt64(((Bitmap)Row(aForm, aSPSID).Cells["flags"].Value).Tag);
        }
    }
}
