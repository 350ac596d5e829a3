/*
 * Collects a new broadcast message in a modal dialog and exposes its fields as read-only
 * properties for the caller to read after an OK result. The recipients are a table of available
 * application users with an extra selection column, shown in a filterable multi-select grid keyed
 * by PERSON_KEY. The Send button checks the title, content, recipients and expiry date, and only
 * then sets DialogResult to OK. Cancel closes with a Cancel result through its button binding. The
 * layout is a two-column table, labels on the left and controls on the right, built row by row in
 * the constructor.
 */
namespace Velneto.LandeTor.UI.Main_Components.Instant_Messaging.Broadcast_message
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;

    using Velneto.LandeTor.r2Common.ControlIntercept;
    using Velneto.LandeTor.r2Common.Controls;
    using Velneto.LandeTor.r2Common.Controls.MultiSelect;

    using InstantMessageServices.Common;

    /// <summary>
    /// Writes a new broadcast message: title, content, priority, pop-up, an optional expiry
    /// date, and the recipients checked in the list of active users. OK needs a title, a
    /// content and at least one recipient.
    /// </summary>
    public class NewBroadcastMessageForm : Base.RISForm
    {
        private readonly TextBox m_Title = new TextBox { Dock = DockStyle.Fill };
        private readonly TextBox m_Content = new TextBox { Dock = DockStyle.Fill, Multiline = true, Height = 90, ScrollBars = ScrollBars.Vertical };
        private readonly ComboBox m_Priority = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 120 };
        private readonly CheckBox m_Popup = new CheckBox { AutoSize = true };
        /// <summary>
        /// The picker's check box makes the expiry optional; it starts unchecked, so ExpiryDate is
        /// null unless the user ticks it.
        /// </summary>
        private readonly DateTimePicker m_Expiry = new DateTimePicker { ShowCheckBox = true, Checked = false, Format = DateTimePickerFormat.Short, Width = 140 };
        private readonly MultiSelectControlExtended m_Recipients = new MultiSelectControlExtended { Dock = DockStyle.Fill };

        public NewBroadcastMessageForm()
        {
            this.Text = GUIIntercept.ApplyTranslation("New Broadcast Message");
            this.Size = new Size(560, 620);
            this.StartPosition = FormStartPosition.CenterParent;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;

            // Every value of the priority enum is offered, with Normal preselected, so the
            // Priority cast has an item to work on.
            foreach (CommonVariables.MessagePriority priority in Enum.GetValues(typeof(CommonVariables.MessagePriority)))
            {
                m_Priority.Items.Add(priority);
            }
            m_Priority.SelectedItem = CommonVariables.MessagePriority.Normal;
            m_Popup.Text = GUIIntercept.ApplyTranslation("Pop up at the recipients");

            DataTable users = BroadcastMessageHelper.BuildAvailableApplicationUsersTable();
            // The multi-select control keeps its checks in a column named by SelectedColumn; it is
            // a char that starts at 'N' for every user.
            DataColumn selected = new DataColumn(MultiSelectControlExtended.SelectedColumn, typeof(char));
            selected.DefaultValue = 'N';
            users.Columns.Add(selected);
            m_Recipients.DataSource = users;
            m_Recipients.DisplayMember = "Name";
            // Checked values come from PERSON_KEY, which Recipients converts to long.
            m_Recipients.ValueMember = "PERSON_KEY";
            m_Recipients.AddHelpText(BroadcastMessageHelper.HelpTextPersonKeyVSResourceID);
            m_Recipients.FilterColumnByContainsByDefault();
            m_Recipients.ManageColumns(new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("Name", GUIIntercept.ApplyTranslation("Name")),
                new KeyValuePair<string, string>("Role", GUIIntercept.ApplyTranslation("Role")),
                new KeyValuePair<string, string>("RESOURCE_ID", GUIIntercept.ApplyTranslation("ID")),
                new KeyValuePair<string, string>("Work Location", GUIIntercept.ApplyTranslation("Work Location"))
            });

            // Column 0 sizes itself to its widest label, and column 1 takes the rest of the width.
            TableLayoutPanel layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, Padding = new Padding(6) };
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            addRow(layout, "Title:", m_Title, SizeType.AutoSize);
            addRow(layout, "Content:", m_Content, SizeType.Absolute, 100);
            addRow(layout, "Priority:", m_Priority, SizeType.AutoSize);
            addRow(layout, string.Empty, m_Popup, SizeType.AutoSize);
            addRow(layout, "Expiry Date:", m_Expiry, SizeType.AutoSize);
            // The recipient grid's row takes all the height the fixed and auto rows leave, so it
            // grows with the dialog.
            addRow(layout, "Recipients:", m_Recipients, SizeType.Percent, 100);

            Button ok = new Button { Text = GUIIntercept.ApplyTranslation("Send"), AutoSize = true };
            Button cancel = new Button { Text = GUIIntercept.ApplyTranslation("Cancel"), AutoSize = true, DialogResult = DialogResult.Cancel };
            ok.Click += new EventHandler(btnOK_Click);
            // Right-to-left flow puts the first control added, Cancel, at the right edge, with
            // Send to its left.
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true, FlowDirection = FlowDirection.RightToLeft };
            buttons.Controls.AddRange(new Control[] { cancel, ok });
            this.Controls.Add(layout);
            this.Controls.Add(buttons);
            // Only Cancel carries a DialogResult of its own. Send sets OK itself after its checks,
            // so a failed check leaves the dialog open.
            this.CancelButton = cancel;
        }

        /// <summary>
        /// Appends a row, using the current RowCount as its index and then raising the count; the
        /// third call, for example, gets row 2. AutoSize rows ignore height; other rows read it as
        /// pixels or as a percent, depending on sizeType.
        /// </summary>
        private static void addRow(TableLayoutPanel layout, string label, Control control, SizeType sizeType, float height = 0)
        {
            int row = layout.RowCount++;
            layout.RowStyles.Add(sizeType == SizeType.AutoSize ? new RowStyle(SizeType.AutoSize) : new RowStyle(sizeType, height));
            layout.Controls.Add(new Label { Text = GUIIntercept.ApplyTranslation(label), AutoSize = true, Anchor = AnchorStyles.Left | AnchorStyles.Top }, 0, row);
            layout.Controls.Add(control, 1, row);
        }

        public string MessageTitle
        {
            // The title is trimmed, so a title made only of spaces counts as empty in btnOK_Click.
            get { return m_Title.Text.Trim(); }
        }

        public string MessageContent
        {
            // The content is returned untrimmed; btnOK_Click trims it only for its emptiness test.
            get { return m_Content.Text; }
        }

        public CommonVariables.MessagePriority Priority
        {
            get { return (CommonVariables.MessagePriority)m_Priority.SelectedItem; }
        }

        public bool IsPopup
        {
            get { return m_Popup.Checked; }
        }

        public DateTime? ExpiryDate
        {
            // Keeps only the date part, and only when the check box is ticked.
            get { return m_Expiry.Checked ? m_Expiry.Value.Date : (DateTime?)null; }
        }

        /// <summary>
        /// The person keys of the users checked.
        /// </summary>
        public List<long> Recipients
        {
            // Drops DBNull values, converts the rest to long and removes duplicates, so a user
            // checked twice is sent once. For example, values 12, DBNull, 12 and 40 give [12, 40].
            get { return m_Recipients.SelectedValues.Where(v => v != DBNull.Value).Select(v => Convert.ToInt64(v)).Distinct().ToList(); }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // The checks run in order, and the first one that fails shows its message and leaves
            // the dialog open.
            if (MessageTitle.Length == 0 || MessageContent.Trim().Length == 0)
            {
                MessageBoxCS.Show(this, GUIIntercept.ApplyTranslation("Please enter a title and a content"));
                return;
            }
            if (Recipients.Count == 0)
            {
                MessageBoxCS.Show(this, GUIIntercept.ApplyTranslation("Please select at least one recipient"));
                return;
            }
            // An expiry date of today passes; only a date before today is refused, and both sides
            // are compared as dates without time.
            if (ExpiryDate.HasValue && ExpiryDate.Value < DateTime.Today)
            {
                MessageBoxCS.Show(this, GUIIntercept.ApplyTranslation("The expiry date has passed"));
                return;
            }
            // OK is set before Close, so ShowDialog returns OK to the caller.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}
