/*
 * Toggles the shell's dock manager visibility as a form gains and loses focus: shown on activation
 * only when navigation XML was given, and shown again whenever the form deactivates.
 */
using System;
using System.Windows.Forms;
using Velneto.LandeTor.UI.Views;

namespace Velneto.LandeTor.UI.Main_Components.Base.RISFormHelpers
{
	/// <summary>
	/// Shows or hides the shell's navigation dock while a form is active,
	/// depending on whether the form has navigation XML.
	/// </summary>
	public class Navigation
	{
		private string mNavigationXML="";

		public Navigation(Form aForm, string aNavigationXML)
		{
		    aForm.Activated += aForm_Activated;
            aForm.FormClosed += aForm_FormClosed;
            aForm.Deactivate += aForm_Deactivate;

		    if (aNavigationXML != null)
		    {
		        // Spaces are stripped; a null value stays null, which is what hides the dock on
		        // activation.
		        aNavigationXML = aNavigationXML.Replace(" ", "");
		    }
		    mNavigationXML = aNavigationXML;
		}

	    private void aForm_Deactivate(object sender, EventArgs e)
	    {
	        RISShellView.getInstance().ultraDockManager1.Visible = true;
	    }

	    /// <summary>
	    /// Unhooks the Activated and FormClosed handlers so the closed form no longer drives the
	    /// dock.
	    /// </summary>
	    private void aForm_FormClosed(object sender, FormClosedEventArgs e)
	    {
            ((Form)sender).Activated -= aForm_Activated;
            ((Form)sender).FormClosed -= aForm_FormClosed;
        }

        private void aForm_Activated(object sender, EventArgs e)
        {
            if (mNavigationXML != null)
            {
                RISShellView.getInstance().ultraDockManager1.Visible = true;
            }
            else
            {
                RISShellView.getInstance().ultraDockManager1.Visible = false;
            }
		}
	}
}
