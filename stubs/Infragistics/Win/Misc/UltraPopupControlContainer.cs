// Part of the Infragistics stand-in: shows a control as a drop-down popup (for drop-down buttons, or at a point).
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.Misc
{
    public interface IPopupItemProvider
    {
        bool ShowPopup(Control owner, Point screenLocation);
        void ClosePopup();
    }

    public class UltraPopupControlContainer : Component, IPopupItemProvider
    {
        private ToolStripDropDown mDropDown;
        private Control mHosted;
        private Form mOwnerForm, mHomeForm;

        public UltraPopupControlContainer()
        {
        }

        public UltraPopupControlContainer(IContainer container) : this()
        {
            if (container != null) container.Add(this);
        }

        public event EventHandler Opening;
        public event EventHandler Closed;

        public Control PopupControl { get; set; }

        public void Show()
        {
            Show(Cursor.Position);
        }

        public void Show(Point screenLocation)
        {
            ShowPopup(null, screenLocation);
        }

        public void Show(Control owner, Point screenLocation)
        {
            ShowPopup(owner, screenLocation);
        }

        public void Close()
        {
            ClosePopup();
        }

        public bool ShowPopup(Control owner, Point screenLocation)
        {
            if (PopupControl == null) return false;
            ClosePopup();
            // The form that holds the control (before the popup takes it in) owns the popup.
            mHomeForm = PopupControl.FindForm() ?? mHomeForm;
            Form ownerForm = owner != null ? owner.FindForm() : mHomeForm ?? Form.ActiveForm;
            if (Opening != null) Opening(this, EventArgs.Empty);
            mHosted = PopupControl;
            Size size = mHosted.Size;
            mHosted.Visible = true;
            // Taken out of its form into the popup, the control is laid at the popup's corner (its
            // anchors in the form would place it outside).
            mHosted.Dock = DockStyle.None;
            mHosted.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            ToolStripControlHost host = new ToolStripControlHost(mHosted) { AutoSize = false, Size = size, Margin = Padding.Empty, Padding = Padding.Empty };
            mDropDown = new ToolStripDropDown { Padding = Padding.Empty, AutoSize = true };
            mDropDown.Items.Add(host);
            mDropDown.Closed += delegate
            {
                if (Closed != null) Closed(this, EventArgs.Empty);
            };
            mDropDown.Show(screenLocation);
            mHosted.Location = Point.Empty;
            // The shown control is created as a control on a form is (a user control is loaded then).
            mHosted.CreateControl();
            // The popup belongs to the form it was opened from: it goes when that form closes.
            mOwnerForm = ownerForm;
            if (mOwnerForm != null) mOwnerForm.FormClosed += OwnerFormClosed;
            return true;
        }

        private void OwnerFormClosed(object sender, FormClosedEventArgs e)
        {
            ClosePopup();
        }

        public void ClosePopup()
        {
            if (mOwnerForm != null) mOwnerForm.FormClosed -= OwnerFormClosed;
            mOwnerForm = null;
            if (mDropDown == null) return;
            ToolStripDropDown d = mDropDown;
            mDropDown = null;
            d.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && mDropDown != null) mDropDown.Dispose();
            base.Dispose(disposing);
        }
    }
}
