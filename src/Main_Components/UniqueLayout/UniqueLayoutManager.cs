using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Velneto.LandeTor.Lib.LogWriter;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Utils;

namespace Velneto.LandeTor.UI.Main_Components.UniqueLayout
{
    /// <summary>
    /// Keeps each user's own layout of every screen: the splitter positions of a RISForm are
    /// saved when it closes, loaded when it is shown, and can be undone or reset to the
    /// designer's layout.
    /// </summary>
    public class UniqueLayoutManager
    {
        public static readonly log4net.ILog SavingLayoutLogger = LogManager.GetCachedLogger("UniqueLayout");

        private static UniqueLayoutManager mInstance = null;
        private static readonly object mLock = new object();

        /// <summary>
        /// Per layout name: the layout the form had before a saved one was applied.
        /// </summary>
        private Dictionary<string, Dictionary<string, object>> mDefaultLayouts = new Dictionary<string, Dictionary<string, object>>();

        /// <summary>
        /// Per layout name: the layout before the latest change, for undo.
        /// </summary>
        private Dictionary<string, Dictionary<string, object>> mBackupLayouts = new Dictionary<string, Dictionary<string, object>>();

        protected UniqueLayoutManager()
        {
        }

        public static UniqueLayoutManager getInstance()
        {
            lock (mLock)
            {
                if (mInstance == null)
                {
                    mInstance = new UniqueLayoutManager();
                }
                return mInstance;
            }
        }

        #region Public API

        public void LoadLayout(RISForm aForm)
        {
            if (aForm == null)
            {
                return;
            }
            string name = LayoutName(aForm);
            try
            {
                if (!mDefaultLayouts.ContainsKey(name))
                {
                    mDefaultLayouts[name] = Capture(aForm);
                }
                Dictionary<string, object> saved = ReadLayout(name);
                if (saved.Count > 0)
                {
                    Apply(aForm, saved);
                }
                aForm.dicOfControlsLayout = Capture(aForm);
            }
            catch (Exception ex)
            {
                SavingLayoutLogger.Error(string.Format("LoadLayout failed for {0}: {1}", name, ex.Message));
            }
        }

        public void SaveLayout(RISForm aForm)
        {
            if (aForm == null)
            {
                return;
            }
            string name = LayoutName(aForm);
            try
            {
                Dictionary<string, object> layout = Capture(aForm);
                aForm.dicOfControlsLayout = layout;
                WriteLayout(name, layout);
            }
            catch (Exception ex)
            {
                SavingLayoutLogger.Error(string.Format("SaveLayout failed for {0}: {1}", name, ex.Message));
            }
        }

        /// <summary>
        /// Remembers the current layout so that UndoLayoutChanges can go back to it.
        /// </summary>
        public void BackupUltraDockMngerLayout(RISForm aForm)
        {
            if (aForm != null)
            {
                mBackupLayouts[LayoutName(aForm)] = Capture(aForm);
            }
        }

        public void UndoLayoutChanges(RISForm aForm)
        {
            Dictionary<string, object> backup;
            if (aForm != null && mBackupLayouts.TryGetValue(LayoutName(aForm), out backup))
            {
                Apply(aForm, backup);
            }
        }

        /// <summary>
        /// Forgets the user's saved layout of the form and shows the designer's layout again.
        /// </summary>
        public void resetLayout(RISForm aForm)
        {
            if (aForm == null)
            {
                return;
            }
            string name = LayoutName(aForm);
            string file = UtilsLib.UserFile("Layouts", name);
            if (File.Exists(file))
            {
                File.Delete(file);
            }
            Dictionary<string, object> defaults;
            if (mDefaultLayouts.TryGetValue(name, out defaults))
            {
                Apply(aForm, defaults);
            }
        }

        #endregion

        #region Layout capture

        private static string LayoutName(RISForm aForm)
        {
            return string.IsNullOrEmpty(aForm.mLayoutName) ? aForm.GetType().Name : aForm.mLayoutName;
        }

        private static IEnumerable<SplitContainer> SplitContainers(Control aParent, string aPath, List<string> aPaths)
        {
            foreach (Control child in aParent.Controls)
            {
                string path = aPath + "/" + child.Name;
                SplitContainer split = child as SplitContainer;
                if (split != null)
                {
                    aPaths.Add(path);
                    yield return split;
                }
                foreach (SplitContainer inner in SplitContainers(child, path, aPaths))
                {
                    yield return inner;
                }
            }
        }

        private static int Extent(SplitContainer aSplit)
        {
            return aSplit.Orientation == Orientation.Vertical ? aSplit.Width : aSplit.Height;
        }

        private static Dictionary<string, object> Capture(Form aForm)
        {
            Dictionary<string, object> layout = new Dictionary<string, object>();
            List<string> paths = new List<string>();
            List<SplitContainer> splits = SplitContainers(aForm, string.Empty, paths).ToList();
            for (int i = 0; i < splits.Count; i++)
            {
                // A pane folded to its minimum is the screen's own doing (a report tab folds the data
                // pane away), not a layout of the user's: the screen sizes it again when it opens.
                if (splits[i].SplitterDistance > splits[i].Panel1MinSize)
                {
                    // A split that keeps its second panel's size is kept by that size (saved as a distance from its far
                    // end, below zero), one with no fixed panel by its first panel's share (it keeps that share as it
                    // grows), so a form shown narrower than it ends up opens with the same panels.
                    layout[paths[i]] = splits[i].FixedPanel == FixedPanel.Panel2 ? splits[i].SplitterDistance - Extent(splits[i])
                        : splits[i].FixedPanel == FixedPanel.None ? (double)splits[i].SplitterDistance / Extent(splits[i]) : (object)splits[i].SplitterDistance;
                }
            }
            return layout;
        }

        private static void Apply(Form aForm, Dictionary<string, object> aLayout)
        {
            List<string> paths = new List<string>();
            List<SplitContainer> splits = SplitContainers(aForm, string.Empty, paths).ToList();
            for (int i = 0; i < splits.Count; i++)
            {
                object value;
                if (aLayout.TryGetValue(paths[i], out value))
                {
                    try
                    {
                        int distance = value is double ? (int)Math.Round((double)value * Extent(splits[i])) : Convert.ToInt32(value);
                        splits[i].SplitterDistance = distance < 0 ? distance + Extent(splits[i]) : distance;
                        if (value is double)
                        {
                            // The split scales its distance from the last one set, rounded down, so one shown narrower
                            // than it ends up would open a pixel short: it takes the share again at each new size until
                            // its splitter is moved by the user or the screen.
                            SplitContainer split = splits[i];
                            double share = (double)value;
                            int kept = split.SplitterDistance;
                            EventHandler keepShare = (s, e) => split.SplitterDistance = kept = (int)Math.Round(share * Extent(split));
                            split.SizeChanged += keepShare;
                            split.SplitterMoved += (s, e) => { if (split.SplitterDistance != kept) split.SizeChanged -= keepShare; };
                        }
                    }
                    catch (Exception ex)
                    {
                        // A distance that no longer fits the form's size is left as it is.
                        SavingLayoutLogger.Debug(string.Format("Layout value {0} not applied: {1}", paths[i], ex.Message));
                    }
                }
            }
        }

        #endregion

        #region Storage

        private static Dictionary<string, object> ReadLayout(string aName)
        {
            Dictionary<string, object> layout = new Dictionary<string, object>();
            string file = UtilsLib.UserFile("Layouts", aName);
            if (File.Exists(file))
            {
                foreach (XElement item in XDocument.Load(file).Root.Elements("Control"))
                {
                    layout[(string)item.Attribute("path")] = item.Attribute("share") != null ? (object)(double)item.Attribute("share") : (int)item.Attribute("distance");
                }
            }
            return layout;
        }

        private static void WriteLayout(string aName, Dictionary<string, object> aLayout)
        {
            string file = UtilsLib.UserFile("Layouts", aName);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            new XDocument(new XElement("Layout",
                aLayout.Select(p => new XElement("Control", new XAttribute("path", p.Key), new XAttribute(p.Value is double ? "share" : "distance", p.Value))))).Save(file);
        }

        #endregion
    }
}
