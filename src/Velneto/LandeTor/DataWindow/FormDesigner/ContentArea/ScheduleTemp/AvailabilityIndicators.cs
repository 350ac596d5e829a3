/*
 * Builds one radio button per row of the AVAILABILITY_INDICATOR lookup, ordered by CODE, labelled
 * with DESCRIPTION or CODE, and coloured from the column SchColors names. The key of the checked
 * button is kept in mSelected. The buttons are built on load, or by FitSizeToRBs when none exist
 * yet, and the stored key is applied then, so SelectedRB can be set earlier. mFilling mutes
 * CheckedChanged while code sets check states, so RadioButtonChanged fires only for user choices.
 * ApplyShowAll hides every button but the checked one when ShowAll is off.
 */
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.AppointmentCalendar;
using Velneto.LandeTor.Datastore;

namespace Velneto.LandeTor.DataWindow.FormDesigner.ContentArea.ScheduleTemp
{
    /// <summary>
    /// A radio button per availability indicator (AvailabilityIndicator lookup), each in the
    /// indicator's colour; SelectedRB is the key of the checked one. Without ShowAll only the
    /// checked one is shown.
    /// </summary>
    public class AvailabilityIndicators : UserControl
    {
        public event EventHandler RadioButtonChanged;

        /// <summary>
        /// -1 means no indicator is checked.
        /// </summary>
        private decimal mSelected = -1;
        private bool mShowAll = true;
        private bool mFilling;

        public AvailabilityIndicators()
        {
            AutoScroll = true;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            Fill();
        }

        private void Fill()
        {
            // In the designer the control stays empty.
            if (DesignMode)
            {
                return;
            }
            mFilling = true;
            SuspendLayout();
            // Rebuilds from scratch, so earlier buttons are removed first.
            Controls.Clear();
            DataSet lookup = RISDataStore.getInstance().getLookupTable("AvailabilityIndicator") as DataSet;
            if (lookup != null && lookup.Tables.Contains("AVAILABILITY_INDICATOR"))
            {
                DataTable table = lookup.Tables["AVAILABILITY_INDICATOR"];
                string colour = SchColors.GetInstance().IndicatorColorColumn;
                int y = 2;
                // The empty filter returns all rows, sorted by CODE; each row is placed 22 pixels
                // below the one before.
                foreach (DataRow row in table.Select("", "CODE"))
                {
                    // Stored as a decimal because the other methods unbox Tag with (decimal).
                    decimal key = Convert.ToDecimal(row["AVAILABILITY_INDICATOR_KEY"]);
                    RadioButton rb = new RadioButton();
                    rb.Text = Convert.ToString(table.Columns.Contains("DESCRIPTION") && !row.IsNull("DESCRIPTION") ? row["DESCRIPTION"] : row["CODE"]);
                    rb.Tag = key;
                    rb.Location = new Point(4, y);
                    rb.AutoSize = true;
                    if (table.Columns.Contains(colour) && !row.IsNull(colour))
                    {
                        rb.BackColor = ParseColour(Convert.ToString(row[colour]));
                    }
                    // Applies a key that may have been set before load, while mFilling stops the
                    // handler from reporting it.
                    rb.Checked = key == mSelected;
                    rb.CheckedChanged += Radio_CheckedChanged;
                    Controls.Add(rb);
                    y += 22;
                }
            }
            ApplyShowAll();
            ResumeLayout();
            mFilling = false;
        }

        /// <summary>
        /// An integer becomes an opaque colour with alpha forced to 255; for example, "16711680" is
        /// red. Three numbers such as "255, 128, 0" are read as red, green and blue, and any other
        /// text is taken as a colour name.
        /// </summary>
        private static Color ParseColour(string aColour)
        {
            int rgb;
            if (int.TryParse(aColour, out rgb))
            {
                return Color.FromArgb(255, Color.FromArgb(rgb));
            }
            string[] parts = aColour.Split(',', ';');
            return parts.Length == 3 ? Color.FromArgb(int.Parse(parts[0].Trim()), int.Parse(parts[1].Trim()), int.Parse(parts[2].Trim())) : Color.FromName(aColour);
        }

        private void Radio_CheckedChanged(object sender, EventArgs e)
        {
            RadioButton rb = (RadioButton)sender;
            // Unchecking the previous button also raises CheckedChanged, and skipping it gives one
            // event per change.
            if (mFilling || !rb.Checked)
            {
                return;
            }
            mSelected = (decimal)rb.Tag;
            if (RadioButtonChanged != null)
            {
                RadioButtonChanged(rb, EventArgs.Empty);
            }
        }

        /// <summary>The key of the checked indicator (-1: none).</summary>
        public decimal SelectedRB
        {
            get { return mSelected; }
            set
            {
                // The key is stored even when no button has it, and then every button is
                // unchecked.
                mSelected = value;
                mFilling = true;
                foreach (RadioButton rb in Controls.OfType<RadioButton>())
                {
                    rb.Checked = (decimal)rb.Tag == value;
                }
                mFilling = false;
                // Visibility is reapplied because the button that stays visible may have changed.
                ApplyShowAll();
            }
        }

        public bool ShowAll
        {
            get { return mShowAll; }
            set
            {
                mShowAll = value;
                ApplyShowAll();
            }
        }

        private void ApplyShowAll()
        {
            foreach (RadioButton rb in Controls.OfType<RadioButton>())
            {
                // With ShowAll off and no matching key, every button is hidden.
                rb.Visible = mShowAll || (decimal)rb.Tag == mSelected;
            }
        }

        /// <summary>
        /// Makes the control as high and wide as its radio buttons need.
        /// </summary>
        public void FitSizeToRBs()
        {
            if (Controls.Count == 0)
            {
                // Builds the buttons when called before load, so there is something to measure.
                Fill();
            }
            // Every radio button counts here, visible or hidden.
            Control[] shown = Controls.OfType<RadioButton>().ToArray();
            if (shown.Length > 0)
            {
                // Adds a 4-pixel margin; for example, a last button with Bottom 63 gives a height
                // of 67.
                Size = new Size(shown.Max(c => c.Right) + 4, shown.Max(c => c.Bottom) + 4);
            }
        }
    }
}
