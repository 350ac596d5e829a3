using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.MultiselectionPicker
{
    /// <summary>
    /// A drop-down whose list has a check box per item; the box shows the checked items, comma
    /// separated.
    /// </summary>
    public class MultiSelectDropDown : ComboBox
    {
        private readonly CheckedListBox mList = new CheckedListBox();
        private readonly ToolStripDropDown mPopup = new ToolStripDropDown();
        private readonly HashSet<int> mChecked = new HashSet<int>();

        public MultiSelectDropDown()
        {
            DropDownStyle = ComboBoxStyle.DropDown;
            mList.CheckOnClick = true;
            mList.BorderStyle = BorderStyle.None;
            mList.ItemCheck += delegate(object sender, ItemCheckEventArgs e)
            {
                if (e.NewValue == CheckState.Checked) mChecked.Add(e.Index); else mChecked.Remove(e.Index);
                BeginInvoke(new MethodInvoker(UpdateText));
            };
            mPopup.Items.Add(new ToolStripControlHost(mList) { AutoSize = false, Margin = Padding.Empty, Padding = Padding.Empty });
        }

        /// <summary>
        /// Empties the list and the checks before new data is bound.
        /// </summary>
        public void Init()
        {
            mChecked.Clear();
            DataSource = null;
            Items.Clear();
        }

        public void SetItemChecked(int aIndex, bool aChecked)
        {
            if (aIndex < 0 || aIndex >= Items.Count)
            {
                return;
            }
            if (aChecked) mChecked.Add(aIndex); else mChecked.Remove(aIndex);
        }

        /// <summary>
        /// The checked items (the bound rows when the list is bound to data).
        /// </summary>
        public object[] GetCheckedRows()
        {
            return mChecked.OrderBy(i => i).Select(i => Items[i]).ToArray();
        }

        /// <summary>
        /// Shows the checked items in the box.
        /// </summary>
        public void UpdateText()
        {
            Text = string.Join(", ", mChecked.OrderBy(i => i).Select(i => GetItemText(Items[i])).ToArray());
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            e.Handled = true;
        }

        protected override void OnDropDown(EventArgs e)
        {
            base.OnDropDown(e);
            BeginInvoke(new MethodInvoker(delegate
            {
                DroppedDown = false;
                mList.Items.Clear();
                for (int i = 0; i < Items.Count; i++)
                {
                    mList.Items.Add(GetItemText(Items[i]), mChecked.Contains(i));
                }
                mList.Size = new System.Drawing.Size(Width, Math.Min(200, Math.Max(1, Items.Count) * mList.ItemHeight + 4));
                mPopup.Items[0].Size = mList.Size;
                mPopup.Show(this, new System.Drawing.Point(0, Height));
            }));
        }
    }
}
