/*
 * Holds four peer-review list options as checkboxes and moves their states between the dialog, an
 * XML-derived dictionary and the user's stored preferences. The constructor translates the
 * designer texts after the controls exist. LoadFromXML and SerializeValues round-trip the same
 * four element names. LoadFromUserPreferenceContainer and SaveChangesUserPreferenceContainer read
 * and write the matching preference properties. Clicking a label toggles its checkbox. The Enabled
 * property and UpdateListLevel change which options can be edited or are shown.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Linq;
using Velneto.LandeTor.Lib.LogWriter;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.Lib;
using Velneto.LandeTor.r2Common.Utils;

namespace Velneto.LandeTor.UI.Main_Components.PeerReview
{
    public partial class SettingForm : Form
    {
        /// <summary>
        /// Shared by every instance; each debug message checks IsDebugEnabled first, so no string
        /// is logged when debug output is off.
        /// </summary>
        new public static ILog Logger = Velneto.LandeTor.Lib.LogWriter.LogManager.GetCachedLogger("PeerReview.SettingForm");
        private string LabelIncludeAddendumsToolTip = GUIIntercept.ApplyTranslation("It is not possible to use Anonymize Reports option while using the Include Addendums option");
        private bool mEnabled = true;

        /// <summary>
        /// Hides the inherited Control.Enabled, so the form itself stays enabled and Cancel always
        /// stays usable. Code that sets Enabled through a Control or Form reference reaches the
        /// base property instead of this one.
        /// </summary>
        public bool Enabled
        {
            get => mEnabled;
            set
            {
                mEnabled = value;

                // Only the four checkboxes, OK and the set-as-default button are switched; the
                // labels stay enabled, but their click handlers check the checkbox state.
                checkBoxReduceBasedOnPreviouslyPeerReviewed.Enabled = mEnabled;
                checkBoxListComprisesAllLinkedStudies.Enabled = mEnabled;
                checkBoxIncludeAddendums.Enabled = mEnabled;
                checkBoxAnonymize.Enabled = mEnabled;

                btnOK.Enabled = mEnabled;
                btnSetAsDefaultForNewSearches.Enabled = mEnabled;
            }
        }

        public SettingForm()
        {
            InitializeComponent();
            // In the designer the texts are left untranslated and nothing is logged.
            // InitializeComponent must run first because translate reads the Text values it
            // assigns.
            if (!DesignMode)
            {
                if (Logger.IsDebugEnabled) Logger.Debug("SettingForm constructor start.");
                translate();
                if (Logger.IsDebugEnabled) Logger.Debug("SettingForm constructor end.");
            }
        }

        private void translate()
        {
            labListComprisesAllLinkedStudies.Text = GUIIntercept.ApplyTranslation(labListComprisesAllLinkedStudies.Text);
            labelReduceBasedOnPreviouslyPeerReviewed.Text = GUIIntercept.ApplyTranslation(labelReduceBasedOnPreviouslyPeerReviewed.Text);
            // Unlike the other labels, this text is looked up from a fixed string rather than from
            // the label's designer Text.
            labelIncludeAddendums.Text = GUIIntercept.ApplyTranslation("Include addendums lower -case");
            labelAnonymize.Text = GUIIntercept.ApplyTranslation(labelAnonymize.Text);
            Text = GUIIntercept.ApplyTranslation(Text);
            btnCancel.Text = GUIIntercept.ApplyTranslation(btnCancel.Text);
            btnOK.Text = GUIIntercept.ApplyTranslation(btnOK.Text);
            btnSetAsDefaultForNewSearches.Text = GUIIntercept.ApplyTranslation(btnSetAsDefaultForNewSearches.Text);
        }

        /// <summary>
        /// Returns one element per checkbox, named after the checkbox, whose content is the bool
        /// written as "true" or "false". These are the same keys that LoadFromXML looks up.
        /// </summary>
        public List<XElement> SerializeValues()
        {
            if (Logger.IsDebugEnabled) Logger.Debug("SerializeValues function start.");

            List<XElement> retList = new List<XElement>();
            retList.Add(new XElement("checkBoxListComprisesAllLinkedStudies", checkBoxListComprisesAllLinkedStudies.Checked));
            retList.Add(new XElement("checkBoxReduceBasedOnPreviouslyPeerReviewed", checkBoxReduceBasedOnPreviouslyPeerReviewed.Checked));
            retList.Add(new XElement("checkBoxIncludeAddendums", checkBoxIncludeAddendums.Checked));
            retList.Add(new XElement("checkBoxAnonymize", checkBoxAnonymize.Checked));

            if (Logger.IsDebugEnabled) Logger.Debug("SerializeValues function end.");

            return retList;
        }

        /// <summary>
        /// A missing key leaves that checkbox as it was, so a partial dictionary only overrides the
        /// options it contains. Convert.ToBoolean accepts a bool or the text "true"/"false" in any
        /// case and turns null into false. Any other text throws a FormatException, and earlier
        /// checkboxes keep their new values.
        /// </summary>
        public void LoadFromXML(Dictionary<string, object> dicValues)
        {
            if (Logger.IsDebugEnabled) Logger.Debug("LoadFromXML function start.");

            if (dicValues.ContainsKey("checkBoxReduceBasedOnPreviouslyPeerReviewed"))
            {
                checkBoxReduceBasedOnPreviouslyPeerReviewed.Checked = Convert.ToBoolean(dicValues["checkBoxReduceBasedOnPreviouslyPeerReviewed"]);
            }
            if (dicValues.ContainsKey("checkBoxIncludeAddendums"))
            {
                checkBoxIncludeAddendums.Checked = Convert.ToBoolean(dicValues["checkBoxIncludeAddendums"]);
            }
            if (dicValues.ContainsKey("checkBoxAnonymize"))
            {
                checkBoxAnonymize.Checked = Convert.ToBoolean(dicValues["checkBoxAnonymize"]);
            }
            if (dicValues.ContainsKey("checkBoxListComprisesAllLinkedStudies"))
            {
                checkBoxListComprisesAllLinkedStudies.Checked = Convert.ToBoolean(dicValues["checkBoxListComprisesAllLinkedStudies"]);
            }

            if (Logger.IsDebugEnabled) Logger.Debug("LoadFromXML function end.");
        }


        /// <summary>
        /// Overwrites all four checkboxes unconditionally from the given container; a null
        /// container throws on the first read.
        /// </summary>
        public void LoadFromUserPreferenceContainer(UserPreferenceContainer userPreference)
        {
            if (Logger.IsDebugEnabled) Logger.Debug("LoadFromUserPreferenceContainer function start.");

            checkBoxListComprisesAllLinkedStudies.Checked = userPreference.PeerReviewListComprisesAllLinkedStudies;
            checkBoxReduceBasedOnPreviouslyPeerReviewed.Checked = userPreference.PeerReviewReduceBasedOnPreviouslyPeerReviewed;
            checkBoxIncludeAddendums.Checked = userPreference.PeerReviewIncludeAddendums;
            checkBoxAnonymize.Checked = userPreference.PeerReviewAnonymizeReport;

            if (Logger.IsDebugEnabled) Logger.Debug("LoadFromUserPreferenceContainer function end.");
        }

        /// <summary>
        /// Uses the container for the current user ID, not one passed in by the caller.
        /// </summary>
        public void SaveChangesUserPreferenceContainer()
        {
            if (Logger.IsDebugEnabled) Logger.Debug("SaveChangesUserPreferenceContainer function start.");

            UserPreferenceContainer userPreference = UserPreferenceContainer.getInstance(UserContext.getInstance().userID);
            // Writes and saves only when at least one of the four stored values differs from its
            // checkbox. For example, if the stored anonymize value is true and its box is
            // unchecked, the condition is true, so all four values are copied and saved once. If
            // all four match, nothing is written.
            if (!(userPreference.PeerReviewAnonymizeReport == checkBoxAnonymize.Checked
                && userPreference.PeerReviewIncludeAddendums == checkBoxIncludeAddendums.Checked
                && userPreference.PeerReviewReduceBasedOnPreviouslyPeerReviewed == checkBoxReduceBasedOnPreviouslyPeerReviewed.Checked)
                || !(userPreference.PeerReviewListComprisesAllLinkedStudies == checkBoxListComprisesAllLinkedStudies.Checked))
            {
                userPreference.PeerReviewAnonymizeReport = checkBoxAnonymize.Checked;
                userPreference.PeerReviewIncludeAddendums = checkBoxIncludeAddendums.Checked;
                userPreference.PeerReviewReduceBasedOnPreviouslyPeerReviewed = checkBoxReduceBasedOnPreviouslyPeerReviewed.Checked;
                userPreference.PeerReviewListComprisesAllLinkedStudies = checkBoxListComprisesAllLinkedStudies.Checked;
                userPreference.saveUserPreferences(true);
                if (Logger.IsDebugEnabled) Logger.Debug("peer review UserPreference was saved.");
            }

            if (Logger.IsDebugEnabled) Logger.Debug("SaveChangesUserPreferenceContainer function end.");
        }

        /// <summary>
        /// Makes a label click act like a click on its checkbox. It toggles only when the checkbox
        /// is enabled, so after Enabled is set to false, label clicks change nothing.
        /// </summary>
        private void simulatesNormalcheckBoxBehavior(CheckBox checkBox)
        {
            if(checkBox.Enabled)
            {
                checkBox.Checked = !checkBox.Checked;
            }
        }

        private void labelReduceBasedOnPreviouslyPeerReviewed_Click(object sender, EventArgs e)
        {
            simulatesNormalcheckBoxBehavior(checkBoxReduceBasedOnPreviouslyPeerReviewed);
        }

        private void labelAnonymize_Click(object sender, EventArgs e)
        {
            simulatesNormalcheckBoxBehavior(checkBoxAnonymize);
        }

        private void labelIncludeAddendums_Click(object sender, EventArgs e)
        {
            simulatesNormalcheckBoxBehavior(checkBoxIncludeAddendums);
        }

        private void labListComprisesAllLinkedStudies_Click(object sender, EventArgs e)
        {
            simulatesNormalcheckBoxBehavior(checkBoxListComprisesAllLinkedStudies);
        }

        /// <summary>
        /// Stores the current choices as the user's defaults without closing the dialog. The
        /// message appears even when nothing was saved because the values already matched.
        /// </summary>
        private void btnSetAsDefaultForNewSearches_Click(object sender, EventArgs e)
        {
            SaveChangesUserPreferenceContainer();
            MessageBoxCS.Show(this, "Change is saved.", "Set As Default");
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            if (Logger.IsDebugEnabled) Logger.Debug("btnCancel_Click event.");
            // The designer also gives this button DialogResult.Cancel; the handler sets the same
            // value again after calling Close.
            Close();
            DialogResult = DialogResult.Cancel;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            if (Logger.IsDebugEnabled) Logger.Debug("btnOK_Click event.");
            // As with Cancel, the designer already gives this button DialogResult.OK, and the
            // handler assigns it after calling Close.
            Close();
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// At patient level the linked-studies option is hidden and the reduce label talks about
        /// reports. At any other level the option is shown and the label talks about studies.
        /// Hiding the checkbox does not clear it, so its Checked value is still serialized and
        /// saved.
        /// </summary>
        internal void UpdateListLevel(PRListLevel currentLevel)
        {
            if(currentLevel == PRListLevel.PATIENT)
            {
                labelReduceBasedOnPreviouslyPeerReviewed.Text = GUIIntercept.ApplyTranslation("Reduce list based on previously peer reviewed reports");
                 checkBoxListComprisesAllLinkedStudies.Visible = false;
                labListComprisesAllLinkedStudies.Visible = false;
            }
            else
            {
                labelReduceBasedOnPreviouslyPeerReviewed.Text = GUIIntercept.ApplyTranslation("Reduce list based on previously reviewed studies");
                checkBoxListComprisesAllLinkedStudies.Visible = true;
                labListComprisesAllLinkedStudies.Visible = true;
            }
        }
    }
}
