using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components.Base;

namespace Velneto.LandeTor.UI.Main_Components.WorkItems
{
    /// <summary>
    /// A small (normally hidden) stand-in placed on a form for a DataWindow that is shown somewhere
    /// else. It owns the DataWindow container DWC, which is built from DataWindowName and exposed
    /// as Target, and passes the form's load / validate / save on to it. Once the RISForm around
    /// it is found, ParentFound is raised and the form's activation and deactivation reach
    /// ParentRISForm_FormActivated / ParentRISForm_Deactivate, where derived proxies show or hide
    /// the DataWindow.
    /// </summary>
    public class BaseDataWindowProxy : UserControl, ISaveable, ILoadable
    {
        /// <summary>Raised once the RISForm that holds the proxy is found.</summary>
        public event EventHandler ParentFound;

        /// <summary>Raised when the DataWindow the proxy stands for changes its data.</summary>
        public event EventHandler DataChanged;

        private ContextAwareDWContainer mDWC;
        private Control mTarget;
        private RISForm mParentRISForm;

        public BaseDataWindowProxy()
        {
            mDWC = new ContextAwareDWContainer(false);
            mDWC.Dock = DockStyle.Fill;
            mDWC.DataChanged += (s, e) => { if (DataChanged != null) DataChanged(this, e); };
            if (DesignTime.Check)
            {
                return;
            }
            new ParentFinder(this, typeof(RISForm), new EventHandler(ParentFinder_TargetParentFound));
            Disposed += new EventHandler(BaseDataWindowProxy_Disposed);
        }

        /// <summary>The DataWindow container the proxy stands for.</summary>
        public ContextAwareDWContainer DWC
        {
            get { return mDWC; }
        }

        /// <summary>The control shown for the proxy: the one set, else its DataWindow container.</summary>
        public Control Target
        {
            get { return mTarget ?? mDWC; }
            set { mTarget = value; }
        }

        /// <summary>The form holding the proxy (null until found).</summary>
        public RISForm ParentRISForm
        {
            get { return mParentRISForm; }
        }

        /// <summary>Name of the DataWindow container shown; an empty name is ignored.</summary>
        public string DataWindowName
        {
            get { return mDWC.DataWindowName; }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    return;
                }
                mDWC.DataWindowName = value;
                mTarget = mDWC;
            }
        }

        private void ParentFinder_TargetParentFound(object sender, EventArgs e)
        {
            ParentFinder finder = (ParentFinder)sender;
            EventHelper.UnRegisterEvent(finder, "TargetParentFound", new EventHandler(ParentFinder_TargetParentFound));
            mParentRISForm = finder.Found as RISForm;
            if (mParentRISForm != null)
            {
                mDWC.ParentRISForm = mParentRISForm;
                mParentRISForm.Activated += new EventHandler(ParentRISForm_FormActivated);
                mParentRISForm.Deactivate += new EventHandler(ParentRISForm_Deactivate);
            }
            if (ParentFound != null)
            {
                ParentFound(this, EventArgs.Empty);
            }
        }

        /// <summary>The form holding the proxy became active.</summary>
        protected virtual void ParentRISForm_FormActivated(object sender, EventArgs e)
        {
        }

        /// <summary>The form holding the proxy is no longer active.</summary>
        protected virtual void ParentRISForm_Deactivate(object sender, EventArgs e)
        {
        }

        private void BaseDataWindowProxy_Disposed(object sender, EventArgs e)
        {
            if (mParentRISForm != null)
            {
                mParentRISForm.Activated -= new EventHandler(ParentRISForm_FormActivated);
                mParentRISForm.Deactivate -= new EventHandler(ParentRISForm_Deactivate);
                mParentRISForm = null;
            }
            if (mDWC != null && mDWC.Parent == null)
            {
                mDWC.Dispose();
            }
        }

        #region ISaveable / ILoadable

        public virtual bool HasChanges
        {
            get { return mDWC.HasChanges; }
            set { mDWC.HasChanges = value; }
        }

        public virtual List<string> ValidateData()
        {
            return mDWC.ValidateData();
        }

        public virtual bool Save(DataSetContainer aDSC)
        {
            return mDWC.Save(aDSC);
        }

        public virtual void LoadData(DataSetContainer aDSC)
        {
            mDWC.LoadData(aDSC);
        }

        #endregion
    }
}
