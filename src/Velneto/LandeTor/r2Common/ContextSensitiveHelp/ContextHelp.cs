using System;
using System.IO;
using System.Windows.Forms;
using Velneto.LandeTor.r2Common.ControlIntercept;

namespace Velneto.LandeTor.r2Common.ContextSensitiveHelp
{
    /// <summary>
    /// Opens the help for what the user is working on: the topic named by the control's
    /// AccessibleName (or its form's), or a topic by number, in the help file RIS.chm of the
    /// program folder.
    /// </summary>
    public class ContextHelp
    {
        private static string HelpFile
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RIS.chm"); }
        }

        public void getHelpForActiveControl(Control aControl)
        {
            Control control = aControl;
            while (control != null && string.IsNullOrEmpty(control.AccessibleName))
            {
                control = control.Parent;
            }
            Show(aControl, control == null ? null : control.AccessibleName);
        }

        public void showContextSensitiveHelp(int aTopicId, Control aParent)
        {
            Show(aParent, aTopicId.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        private static void Show(Control aParent, string aTopic)
        {
            if (!File.Exists(HelpFile))
            {
                MessageBox.Show(aParent, GUIIntercept.ApplyTranslation("No help is installed on this workstation."), GUIIntercept.ApplyTranslation("Help"));
                return;
            }
            if (string.IsNullOrEmpty(aTopic))
            {
                Help.ShowHelp(aParent, HelpFile);
            }
            else
            {
                Help.ShowHelp(aParent, HelpFile, HelpNavigator.KeywordIndex, aTopic);
            }
        }
    }
}
