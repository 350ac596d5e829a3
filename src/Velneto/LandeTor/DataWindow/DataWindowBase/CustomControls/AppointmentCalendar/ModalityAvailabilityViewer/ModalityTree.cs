/*
 * Lists the modalities of one scheduling group as checkable top-level nodes. Each node's Name
 * holds the modality key as invariant text, and check changes are reported through
 * CheckedModalitiesChanged. Fill rebuilds the nodes from the ModalityScheduleGroup and Modality
 * lookups with every node checked, and raises no event. CheckMultipleModalities sets many checks
 * at once and raises the event a single time, because mFilling mutes the per-node AfterCheck
 * events during both.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Velneto.LandeTor.Datastore;

namespace Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.AppointmentCalendar.ModalityAvailabilityViewer
{
    /// <summary>
    /// The modalities of a scheduling group, each with a check box; the checked ones are shown
    /// in the calendar. Modalities are identified by their MODALITY_KEY as text.
    /// </summary>
    public class ModalityTree : TreeView
    {
        public event EventHandler CheckedModalitiesChanged;

        private bool mFilling;

        public ModalityTree()
        {
            CheckBoxes = true;
            AfterCheck += delegate { if (!mFilling && CheckedModalitiesChanged != null) CheckedModalitiesChanged(this, EventArgs.Empty); };
        }

        /// <summary>
        /// Lists the modalities of the scheduling group (only those of aOnly when it is given), all checked.
        /// </summary>
        public void Fill(decimal aModalityScheduleGroupKey, ICollection<string> aOnly)
        {
            mFilling = true;
            BeginUpdate();
            Nodes.Clear();
            DataSet groups = RISDataStore.getInstance().getLookupTable("ModalityScheduleGroup") as DataSet;
            DataSet modalities = RISDataStore.getInstance().getLookupTable("Modality") as DataSet;
            if (groups != null && groups.Tables.Contains("MODALITY_SCHEDULE") && modalities != null && modalities.Tables.Contains("MODALITY"))
            {
                // A modality listed several times in the group yields one node.
                IEnumerable<decimal> keys = groups.Tables["MODALITY_SCHEDULE"].Rows.Cast<DataRow>()
                    .Where(r => Convert.ToDecimal(r["MODALITY_SCHEDULE_GROUP_KEY"]) == aModalityScheduleGroupKey && !r.IsNull("MODALITY_KEY"))
                    .Select(r => Convert.ToDecimal(r["MODALITY_KEY"])).Distinct();
                foreach (decimal key in keys)
                {
                    string keyText = key.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    // A null or empty aOnly lists every modality of the group; otherwise, with
                    // aOnly {"12"} and group modalities 12 and 15, only 12 is listed.
                    if (aOnly != null && aOnly.Count > 0 && !aOnly.Contains(keyText))
                    {
                        continue;
                    }
                    DataRow modality = modalities.Tables["MODALITY"].Select("MODALITY_KEY = " + keyText).FirstOrDefault();
                    // Nodes.Add(key, text) sets Name to the key, which the getters below return;
                    // the caption falls back to the key when the modality row is missing.
                    TreeNode node = Nodes.Add(keyText, modality == null ? keyText : Convert.ToString(modality["DESCRIPTION"]));
                    node.Checked = true;
                }
            }
            // No event is raised for the fill, so callers load the calendar themselves.
            EndUpdate();
            mFilling = false;
        }

        public IEnumerable<string> GetAllModalities()
        {
            return Nodes.Cast<TreeNode>().Select(n => n.Name).ToList();
        }

        public IEnumerable<string> GetAllActiveModalities()
        {
            // Returns a list snapshot in tree order, so later check changes don't alter it.
            return Nodes.Cast<TreeNode>().Where(n => n.Checked).Select(n => n.Name).ToList();
        }

        public void CheckAllModalities()
        {
            CheckMultipleModalities(GetAllModalities().ToArray());
        }

        /// <summary>Checks exactly the given modalities.</summary>
        public void CheckMultipleModalities(string[] aModalityKeys)
        {
            mFilling = true;
            foreach (TreeNode node in Nodes)
            {
                // Nodes not named in the array are unchecked.
                node.Checked = aModalityKeys.Contains(node.Name);
            }
            mFilling = false;
            // Raised once, even when no check actually changed.
            if (CheckedModalitiesChanged != null)
            {
                CheckedModalitiesChanged(this, EventArgs.Empty);
            }
        }
    }
}
