/*
 * A modal dialog edits up to three date filter rows for one grid column; each row is an operator
 * plus a relative date formula such as "{Today-3d}". The caller sets mUGC and mFilterConditions
 * before the dialog is shown. The Load handler binds the combo lists and parses existing
 * conditions back into the rows. Every edit reruns UpdateResult, which evaluates each visible row
 * with DateTimeCalendarFilterCondition.GetDateTimeFromCustomFormula, shows the computed date and
 * disables OK when any row throws. The And checkboxes chain the rows, so row 3 can only be active
 * while row 2 is. OK rebuilds mFilterConditions from the active rows and sets DialogResult.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Velneto.LandeTor.r2Common.Utils;
using Infragistics.Win.UltraWinGrid;
using Velneto.LandeTor.r2Common.Login;
using Velneto.LandeTor.r2Common.ControlIntercept;

namespace Velneto.LandeTor.UI.Main_Components.WorkList
{
    public partial class DateTimeRowFilterDialog : Form
    {
        /// <summary>
        /// Used for both input and output: on Load, conditions 0 to 2 fill rows 1 to 3, and later
        /// entries are ignored; a null or empty list leaves the defaults. On OK the field is
        /// replaced by a new list built from the rows.
        /// </summary>
        public List<FilterCondition> mFilterConditions = null;
        /// <summary>
        /// Grid column handed to every condition that btnOk_Click creates.
        /// </summary>
        public UltraGridColumn mUGC = null;

        public DateTimeRowFilterDialog()
        {
            InitializeComponent();
            lblObsolete.Text = GUIIntercept.ApplyTranslation(lblObsolete.Text);

            // Combo data sources and mFilterConditions are only read in the Load handler, so the
            // caller can set the fields after construction and before showing the dialog.
            Load += new EventHandler(DateTimeRowFilterDialog_Load);

            // Every operator, date, unit or offset change recomputes the preview and the OK state;
            // SelectionChangeCommitted fires on user choices, not when code sets SelectedItem.
            cbxDate1.SelectionChangeCommitted += new EventHandler(change);
            cbxDate2.SelectionChangeCommitted += new EventHandler(change);
            cbxDate3.SelectionChangeCommitted += new EventHandler(change);

            cbxOp1.SelectionChangeCommitted += new EventHandler(change);
            cbxOp2.SelectionChangeCommitted += new EventHandler(change);
            cbxOp3.SelectionChangeCommitted += new EventHandler(change);

            cbxUnit1.SelectionChangeCommitted += new EventHandler(change);
            cbxUnit2.SelectionChangeCommitted += new EventHandler(change);
            cbxUnit3.SelectionChangeCommitted += new EventHandler(change);

            nudAdd1.ValueChanged += new EventHandler(change);
            nudAdd2.ValueChanged += new EventHandler(change);
            nudAdd3.ValueChanged += new EventHandler(change);

            // NumericUpDown defaults to the range 0..100; widening it to the Int16 range allows
            // negative offsets, e.g. -5 becomes "-5d".
            nudAdd1.Minimum = Int16.MinValue;
            nudAdd1.Maximum = Int16.MaxValue;

            nudAdd2.Minimum = Int16.MinValue;
            nudAdd2.Maximum = Int16.MaxValue;

            nudAdd3.Minimum = Int16.MinValue;
            nudAdd3.Maximum = Int16.MaxValue;

            // The designer creates both checkboxes disabled. Row 3's box stays hidden until
            // chkAnd2_CheckedChanged shows it.
            chkAnd2.Enabled = true;
            chkAnd3.Enabled = true;
            chkAnd3.Visible = false;
        }

        private void change(object sender, EventArgs e)
        {
            UpdateResult();
        }
        

        private void DateTimeRowFilterDialog_Load(object sender, EventArgs e)
        {
            // All nine combos must be bound before Populate or UpdateResult runs, because
            // SelectValue casts DataSource to KeyValuePair[] and GetValue casts SelectedItem.
            InitOp(cbxOp1);
            InitUnit(cbxUnit1);
            InitDate(cbxDate1);

            InitOp(cbxOp2);
            InitUnit(cbxUnit2);
            InitDate(cbxDate2);

            InitOp(cbxOp3);
            InitUnit(cbxUnit3);
            InitDate(cbxDate3);

            if (mFilterConditions != null)
            {
                if (mFilterConditions.Count > 0)
                {
                    Populate(mFilterConditions[0], cbxOp1, cbxDate1, cbxUnit1, nudAdd1);
                }

                if (mFilterConditions.Count > 1)
                {
                    // Setting Checked raises CheckedChanged, which shows and enables row 2 before
                    // its values are filled in.
                    chkAnd2.Checked = true;
                    Populate(mFilterConditions[1], cbxOp2, cbxDate2, cbxUnit2, nudAdd2);
                }

                if (mFilterConditions.Count > 2)
                {
                    chkAnd3.Checked = true;
                    Populate(mFilterConditions[2], cbxOp3, cbxDate3, cbxUnit3, nudAdd3);
                }
            }

            // Called directly because an unchanged Checked raises no event. These calls set
            // visibility for rows left unchecked and compute the first full preview, which the
            // programmatic combo selections in Populate did not trigger.
            chkAnd2_CheckedChanged(null, null);
            chkAnd3_CheckedChanged(null, null);
        }

        void DateTimeRowFilterDialog_Layout(object sender, LayoutEventArgs e)
        {
            // The handler removes itself before registering, so AuthorizationManager.Register runs
            // only on the first layout of the form.
            Form f = sender as Form;
            if (null != f)
            {
                f.Layout -= new LayoutEventHandler(DateTimeRowFilterDialog_Layout);
                AuthorizationManager.Register(f);
            }

        }

        private void Populate(FilterCondition filterCondition, ComboBox cbxOp, ComboBox cbxDate, ComboBox cbxUnit, NumericUpDown nudAdd)
        {            
            SelectOp(cbxOp, filterCondition.ComparisionOperator);

            string s = filterCondition.CompareValue.ToString();
            // Only braced formulas are parsed; any other compare value sets just the operator and
            // leaves date, offset and unit at their defaults.
            if (s.StartsWith("{") && s.EndsWith("}"))
            {
                s = s.Substring(1, s.Length - 2);
                // Example: "{Today-3d}" is stripped to "Today-3d" and split into ["Today","3d"],
                // giving date key "Today", unit 'd' and number "3". Without an offset, rec has one
                // entry and only the date is set.
                string[] rec = s.Split(new char[] { '+', '-' }, StringSplitOptions.RemoveEmptyEntries);
                SelectDate(cbxDate, rec[0]);
                if (rec.Length > 1)
                {
                    SelectUnit(cbxUnit, rec[1][rec[1].Length - 1]);

                    // Split drops the sign, so it is recovered from whether the stripped text
                    // contains '-'; "3d" then becomes -3.
                    if (s.Contains("-"))
                    {
                        nudAdd.Value = -1 * int.Parse(rec[1].Substring(0, rec[1].Length - 1));
                    }
                    else
                    {
                        nudAdd.Value = int.Parse(rec[1].Substring(0, rec[1].Length - 1));
                    }
                }
            }
        }

        private void SelectUnit(ComboBox cbxUnit, char p)
        {
            SelectValue(cbxUnit, p.ToString());
        }

        /// <summary>
        /// Linear search by Key that selects the first match. If no key matches, the current
        /// selection stays unchanged.
        /// </summary>
        private void SelectValue(ComboBox cbx, string p)
        {
            foreach(KeyValuePair kvp in (KeyValuePair[])cbx.DataSource)
            {
                if ((kvp.Key).Equals( p))
                {
                    cbx.SelectedItem = kvp;
                    break;
                }
            }
        }

        private void SelectDate(ComboBox cbxDate, string p)
        {
            SelectValue(cbxDate, p);
        }
        private void SelectOp(ComboBox cbxOp, FilterComparisionOperator filterComparisionOperator)
        {
            // Operator keys are the enum's int values as text, so value 4 selects the ">" entry.
            SelectValue(cbxOp, ((int)filterComparisionOperator).ToString());
        }
        private void InitDate(ComboBox cbxDate)
        {
            // DropDownList blocks typed text, so SelectedItem is one of the bound KeyValuePair
            // items that GetValue and GetString cast to.
            cbxDate.DropDownStyle = ComboBoxStyle.DropDownList;

            // Keys are the tokens written into formulas and parsed back by Populate; only the
            // display text is translated.
            List<KeyValuePair> l = new List<KeyValuePair>();
            l.Add(new KeyValuePair("Today", GUIIntercept.ApplyTranslation("Today")));
            l.Add(new KeyValuePair("MonthStart", GUIIntercept.ApplyTranslation("Start of Month")));
            l.Add(new KeyValuePair("YearStart", GUIIntercept.ApplyTranslation("Start of Year")));
            l.Add(new KeyValuePair("WeekStartMonday", GUIIntercept.ApplyTranslation("Start of Week (Monday)")));
            l.Add(new KeyValuePair("WeekStartSunday", GUIIntercept.ApplyTranslation("Start of Week (Sunday)")));

            KeyValuePair[] data = l.ToArray();
            cbxDate.DataSource = data;
            cbxDate.SelectedItem = data[0];            
        }

        private void InitUnit(ComboBox cbxUnit)
        {
            cbxUnit.DropDownStyle = ComboBoxStyle.DropDownList;

            List<KeyValuePair> l = new List<KeyValuePair>();
            // Keys are single characters because Populate reads the unit as the last character of
            // the offset text.
            l.Add(new KeyValuePair("d", GUIIntercept.ApplyTranslation("Day")));
            l.Add(new KeyValuePair("w", GUIIntercept.ApplyTranslation("Week")));
            l.Add(new KeyValuePair("m", GUIIntercept.ApplyTranslation("Month")));
            l.Add(new KeyValuePair("y", GUIIntercept.ApplyTranslation("Year")));

            KeyValuePair[] data = l.ToArray();
            cbxUnit.DataSource = data;
            cbxUnit.SelectedItem = data[0];
        }
        

        private void InitOp(ComboBox cbxOp)
        {
            cbxOp.DropDownStyle = ComboBoxStyle.DropDownList;

            List<KeyValuePair> l = new List<KeyValuePair>();
            // GetOpValue parses these keys back to FilterComparisionOperator. The display text
            // goes into the preview through GetString.
            l.Add(new KeyValuePair("0", "=="));
            l.Add(new KeyValuePair("1", "!="));
            l.Add(new KeyValuePair("2", "<"));
            l.Add(new KeyValuePair("3", "<="));
            l.Add(new KeyValuePair("4", ">"));
            l.Add(new KeyValuePair("5", ">="));

            KeyValuePair[] data = l.ToArray();
            cbxOp.DataSource = data;
            cbxOp.SelectedItem = data[0];
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // Row 1 is always saved; rows 2 and 3 are saved only when their And box is checked, so
            // the list keeps row order.
            FilterComparisionOperator fco = GetOpValue(cbxOp1);
            string unitStr = GetUnitStr(nudAdd1, cbxUnit1);
            string dateStr = GetDateStr(cbxDate1);
            mFilterConditions = new List<FilterCondition>();
            // The formula has the form "{" + date key + optional offset + "}", e.g.
            // "{MonthStart+2m}", or "{Today}" when the offset is zero.
            DateTimeCalendarFilterCondition fc = new DateTimeCalendarFilterCondition(mUGC, fco, "{" + dateStr + unitStr + "}");
            fc.Version = 0;
            mFilterConditions.Add(fc);

            if (chkAnd2.Checked)
            {
                fco = GetOpValue(cbxOp2);
                unitStr = GetUnitStr(nudAdd2, cbxUnit2);
                dateStr = GetDateStr(cbxDate2);
                fc = new DateTimeCalendarFilterCondition(mUGC, fco, "{" + dateStr + unitStr + "}");
                fc.Version = 0;
                mFilterConditions.Add(fc);
            }

            if (chkAnd3.Checked)
            {
                fco = GetOpValue(cbxOp3);
                unitStr = GetUnitStr(nudAdd3, cbxUnit3);
                dateStr = GetDateStr(cbxDate3);
                fc = new DateTimeCalendarFilterCondition(mUGC, fco, "{" + dateStr + unitStr + "}");
                fc.Version = 0;
                mFilterConditions.Add(fc);
            }

            // btnOk has no DialogResult in the designer, so setting it here is what closes the
            // modal dialog with OK.
            this.DialogResult = DialogResult.OK;
        }



        private string GetDateStr(ComboBox cbxDate)
        {
            // Returns the Key token, e.g. "WeekStartMonday", not the translated display text.
            return GetValue(cbxDate).ToString();
        }

        private string GetString(ComboBox cbx)
        {
            KeyValuePair v = (KeyValuePair)cbx.SelectedItem;
            // The display text of the selected item, e.g. "<=" for an operator.
            return v.value;
        }

        private string GetUnitStr(NumericUpDown nud, ComboBox cbxUnit)
        {
            // A zero offset adds no suffix, so the formula is just "{Today}".
            if (nud.Value == 0.0m)
            {
                return "";
            }
            
            string s = "";
            // Negative values already carry '-' from ToString, so only positive ones need '+': 3
            // with unit "w" gives "+3w", and -2 with "m" gives "-2m".
            if (nud.Value > 0)
            {
                s += "+";
            }
            s += nud.Value;

            return s + GetValue(cbxUnit);
        }

        private FilterComparisionOperator GetOpValue(ComboBox cbxOp)
        {
            // The selected key "0" to "5" is parsed to int and cast to the enum.
            return (FilterComparisionOperator) int.Parse( GetValue(cbxOp).ToString());
        }
        private object GetValue(ComboBox cbx)
        {
            KeyValuePair v = (KeyValuePair)cbx.SelectedItem;
            return v.Key;
        }

        private string GetOpStr(ComboBox cbxOp)
        {
            return GetString(cbxOp);            
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        private void chkAnd3_CheckedChanged(object sender, EventArgs e)
        {
            // UpdateResult evaluates row 3 only while txtRes3 is visible, so visibility must be
            // set before the call. Hidden controls keep their values and enabled state.
            if (!chkAnd3.Checked)
            {
                cbxDate3.Visible = false;
                cbxOp3.Visible = false;
                txtRes3.Visible = false;
                nudAdd3.Visible = false;
                cbxUnit3.Visible = false;

                UpdateResult();
            }
            else
            {
                cbxDate3.Visible = true;
                cbxOp3.Visible = true;
                txtRes3.Visible = true;
                nudAdd3.Visible = true;
                cbxUnit3.Visible = true;
                cbxDate3.Enabled = true;
                cbxOp3.Enabled = true;
                nudAdd3.Enabled = true;
                cbxUnit3.Enabled = true;

                UpdateResult();
            }
        }

        private void UpdateResult()
        {
            // All three boxes first receive the raw formula. Each evaluated row then replaces it
            // with the operator and the computed date, or with the exception message.
            txtRes1.Text = "{" + GetDateStr(cbxDate1) + GetUnitStr(nudAdd1, cbxUnit1) + "}";
            txtRes2.Text = "{" + GetDateStr(cbxDate2) + GetUnitStr(nudAdd2, cbxUnit2) + "}";
            txtRes3.Text = "{" + GetDateStr(cbxDate3) + GetUnitStr(nudAdd3, cbxUnit3) + "}";

            bool error = false;

            try
            {
                txtRes1.Text = GetString(cbxOp1) + " " + DateTimeCalendarFilterCondition.GetDateTimeFromCustomFormula(txtRes1.Text);                
            }
            catch (Exception e)
            {
                error = true;
                txtRes1.Text = e.Message;
            }

            // Hidden rows are skipped, so they cannot disable OK, and their boxes keep the raw
            // formula text.
            if (txtRes2.Visible)
            {
                try
                {
                    txtRes2.Text = GetString(cbxOp2) + " " + DateTimeCalendarFilterCondition.GetDateTimeFromCustomFormula(txtRes2.Text);
                }
                catch (Exception e)
                {
                    error = true;
                    txtRes2.Text = e.Message;
                }
            }
            
            if (txtRes3.Visible)
            {
                try
                {
                    txtRes3.Text = GetString(cbxOp3) + " " + DateTimeCalendarFilterCondition.GetDateTimeFromCustomFormula(txtRes3.Text);
                }
                catch (Exception e)
                {
                    error = true;
                    txtRes3.Text = e.Message;
                }
            }
                        
            // OK stays enabled only when every evaluated row produced a date.
            if (error)
            {
                btnOk.Enabled = false;
            }
            else
            {
                btnOk.Enabled = true;                
            }
            
        }

        private void chkAnd2_CheckedChanged(object sender, EventArgs e)
        {           
            if (!chkAnd2.Checked)
            {
                // Row 3 cannot be active without row 2, so unchecking row 2 first unchecks and
                // hides row 3.
                if( chkAnd3.Checked )
                {
                    chkAnd3.Checked = false;
                    chkAnd3_CheckedChanged(null, null);
                }

                chkAnd3.Visible = false;
                
                cbxDate2.Visible = false;
                cbxOp2.Visible = false;
                txtRes2.Visible = false;
                nudAdd2.Visible = false;
                // txtRes2 is already hidden at this point, so this recomputation leaves row 2 out
                // of the preview and the error check.
                UpdateResult();
                cbxUnit2.Visible = false;                
            }
            else
            {
                cbxDate2.Visible = true;
                cbxOp2.Visible = true;
                txtRes2.Visible = true;
                nudAdd2.Visible = true;
                cbxUnit2.Visible = true;

                // Row 3's checkbox appears only once row 2 is active.
                chkAnd3.Visible = true;

                cbxDate2.Enabled = true;
                cbxOp2.Enabled = true;
                nudAdd2.Enabled = true;
                cbxUnit2.Enabled = true;
                chkAnd3.Enabled = true;

                UpdateResult();
            }
        }

        /// <summary>
        /// Keeps the result text short: text longer than 35 characters
        /// is replaced by an out-of-range error message.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtRes1_TextChanged(object sender, EventArgs e)
        {
            TextBox txt = (TextBox)sender; ;
            if (txt.Text.Length > 35)
            {
                // Detached while the message is written, so that assignment does not re-enter this
                // handler.
                txt.TextChanged -= new EventHandler(txtRes1_TextChanged);
                txt.Text = GUIIntercept.ApplyTranslation("Error: Result is out of range");
                txt.TextChanged += new EventHandler(txtRes1_TextChanged);
            }
        }
    }
}
