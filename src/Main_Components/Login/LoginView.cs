using System;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Utils;

namespace Velneto.LandeTor.UI.Main_Components.Login
{
    /// <summary>
    /// The product window: in "About" mode it shows the product, its version and who is signed
    /// in. It also holds the start-up cache preloading that the login must wait for.
    /// </summary>
    public class LoginView : Form
    {
        /// <summary>
        /// The thread preloading the cache; the login waits until it has finished.
        /// </summary>
        public static Thread PreLoadThreadThatMustFinishFirst { get; set; }

        /// <summary>
        /// The task preparing the preload; the login waits until it has finished.
        /// </summary>
        public static Task PreLoadTaskThatMustFinishBeforeLoadingApplication { get; set; }

        public LoginView(string aMode)
        {
            Text = GUIIntercept.ApplyTranslation(aMode);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(360, 160);

            Assembly assembly = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
            Label text = new Label
            {
                Dock = DockStyle.Fill,
                TextAlign = ContentAlignment.MiddleCenter,
                Text = "Vue RIS" + Environment.NewLine
                     + GUIIntercept.ApplyTranslation("Version") + " " + assembly.GetName().Version + Environment.NewLine
                     + (string.IsNullOrEmpty(UserContext.getInstance().userID) ? string.Empty : GUIIntercept.ApplyTranslation("User") + ": " + UserContext.getInstance().FullName)
            };
            Button ok = new Button { Text = GUIIntercept.ApplyTranslation("OK"), Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
            Controls.Add(text);
            Controls.Add(ok);
            AcceptButton = ok;
            CancelButton = ok;
        }
    }
}
