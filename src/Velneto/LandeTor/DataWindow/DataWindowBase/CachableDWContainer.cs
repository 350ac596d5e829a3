using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Windows.Forms;
using Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers;

namespace Velneto.LandeTor.DataWindow.DataWindowBase
{
    /// <summary>
    /// Holds one DWContainer built from a DataWindow layout and hands it to the screens. Built
    /// containers are kept per name and given out again once their screen has let them go.
    /// Each layout name is also a type ("DataWindow.dwc.X" derived from DWContainer,
    /// "DataWindow.dw.X" derived from DataWindow), made at run time in the "DataWindow" assembly.
    /// The assembly name the callers give ("DataWindow.dll") only names where the layouts are.
    /// </summary>
    public class CachableDWContainer : UserControl
    {
        private static readonly Dictionary<string, CachableDWContainer> mCache = new Dictionary<string, CachableDWContainer>();
        private static readonly Dictionary<string, DataWindow> mSingleDWCache = new Dictionary<string, DataWindow>();
        private static readonly Dictionary<string, Type> mTypes = new Dictionary<string, Type>();
        private static ModuleBuilder mModule;

        /// <summary>
        /// The shell marks its title when a test build of the layouts is in use. This program
        /// always reads the layouts it ships with, so nothing raises it.
        /// </summary>
        public static event EventHandler EnteringTestInRIS;

        private readonly DWContainer mContainer;
        private bool mSuspend;

        public event EventHandler ChangesMade;
        public event EventHandler TabChanged;

        public CachableDWContainer(DWContainer aContainer)
        {
            mContainer = aContainer;
            mContainer.Dock = DockStyle.Fill;
            mContainer.ChangesMade += delegate(object sender, EventArgs e) { if (!mSuspend && ChangesMade != null) ChangesMade(sender, e); };
            mContainer.TabChanged += delegate(object sender, EventArgs e) { if (TabChanged != null) TabChanged(this, e); };
            Controls.Add(mContainer);
            Name = aContainer.Name;
            AutoFocus = true;
        }

        #region Factory

        /// <summary>
        /// The container of that layout: the kept one when no screen holds it, otherwise a new one.
        /// Null when there is no such layout.
        /// </summary>
        public static CachableDWContainer GetInstance(string aAssembly, string aTypeName)
        {
            lock (mCache)
            {
                CachableDWContainer cached;
                if (mCache.TryGetValue(aTypeName, out cached) && !cached.IsDisposed)
                {
                    if (cached.Parent == null)
                    {
                        cached.ClearDWControls();
                        return cached;
                    }
                    return GetNewInstance(aAssembly, aTypeName);
                }
                CachableDWContainer created = GetNewInstance(aAssembly, aTypeName);
                if (created != null)
                {
                    mCache[aTypeName] = created;
                }
                return created;
            }
        }

        /// <summary>
        /// A new container of that layout that is not kept; null when there is no such layout.
        /// </summary>
        public static CachableDWContainer GetNewInstance(string aAssembly, string aTypeName)
        {
            Type type = GetLayoutType(DataWindowLayout.FullName(aTypeName, true), typeof(DWContainer));
            return type == null ? null : new CachableDWContainer((DWContainer)Activator.CreateInstance(type));
        }

        public static bool IsCached(CachableDWContainer aContainer)
        {
            lock (mCache)
            {
                return mCache.ContainsValue(aContainer);
            }
        }

        public static DWContainer FindDWContainer(CachableDWContainer aContainer)
        {
            return aContainer == null ? null : aContainer.InnerContainer;
        }

        /// <summary>
        /// The single DataWindow of that layout ("DataWindow.dw.X"), kept and given out again once
        /// no screen holds it.
        /// </summary>
        public static DataWindow GetSingleDWInstance(string aAssembly, string aTypeName)
        {
            lock (mSingleDWCache)
            {
                DataWindow cached;
                if (mSingleDWCache.TryGetValue(aTypeName, out cached) && !cached.IsDisposed && cached.Parent == null)
                {
                    cached.ClearControls();
                    return cached;
                }
                DataWindow created = CreateSingleDWInstance(aAssembly, aTypeName);
                if (created != null && (cached == null || cached.IsDisposed))
                {
                    mSingleDWCache[aTypeName] = created;
                }
                return created;
            }
        }

        /// <summary>
        /// A new DataWindow of that layout; null when there is no such layout.
        /// </summary>
        public static DataWindow CreateSingleDWInstance(string aAssembly, string aTypeName)
        {
            Type type = GetDWType(aTypeName);
            return type == null ? null : (DataWindow)Activator.CreateInstance(type);
        }

        /// <summary>
        /// The type of a single DataWindow layout, by short ("PatientSummary") or full name.
        /// </summary>
        public static Type GetDWType(string aName)
        {
            if (string.IsNullOrEmpty(aName))
            {
                return null;
            }
            return GetLayoutType(DataWindowLayout.FullName(aName, false), typeof(DataWindow));
        }

        /// <summary>
        /// The names of the container layouts ("DataWindow.dwc.X").
        /// </summary>
        public static List<string> GetDataWindowContainerNames(string aAssembly)
        {
            return DataWindowLayout.GetNames().Where(n => n.StartsWith("DataWindow.dwc.")).ToList();
        }

        /// <summary>
        /// Makes (once) the type of a layout: a class of that full name, derived from aBase, whose
        /// constructor builds the layout.
        /// </summary>
        private static Type GetLayoutType(string aFullName, Type aBase)
        {
            lock (mTypes)
            {
                Type type;
                if (mTypes.TryGetValue(aFullName, out type))
                {
                    return type;
                }
                if (!DataWindowLayout.Exists(aFullName))
                {
                    return null;
                }
                if (mModule == null)
                {
                    AssemblyBuilder assembly = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("DataWindow"), AssemblyBuilderAccess.Run);
                    mModule = assembly.DefineDynamicModule("DataWindow");
                }
                TypeBuilder builder = mModule.DefineType(aFullName, TypeAttributes.Public | TypeAttributes.Class, aBase);
                ConstructorInfo baseCtor = aBase.GetConstructor(BindingFlags.Instance | BindingFlags.NonPublic, null, new Type[] { typeof(string) }, null);
                ConstructorBuilder ctor = builder.DefineConstructor(MethodAttributes.Public, CallingConventions.Standard, Type.EmptyTypes);
                ILGenerator il = ctor.GetILGenerator();
                il.Emit(OpCodes.Ldarg_0);
                il.Emit(OpCodes.Ldstr, aFullName);
                il.Emit(OpCodes.Call, baseCtor);
                il.Emit(OpCodes.Ret);
                type = builder.CreateType();
                mTypes[aFullName] = type;
                return type;
            }
        }

        #endregion

        #region Container

        public DWContainer InnerContainer
        {
            get { return mContainer; }
        }

        /// <summary>While true, edits are not reported through ChangesMade.</summary>
        public bool Suspend
        {
            get { return mSuspend; }
            set { mSuspend = value; }
        }

        /// <summary>When true, the first field gets the focus after data is loaded.</summary>
        public bool AutoFocus { get; set; }

        public void SetBgColours(Color aColour, Color aColour2)
        {
            BackColor = aColour;
            mContainer.ApplyBgColours(aColour);
        }

        public void DataWindowLoadData(ICollection aDataSets)
        {
            mContainer.LoadData(aDataSets);
            if (AutoFocus && aDataSets != null)
            {
                mContainer.DoFieldSelection();
            }
        }

        /// <summary>
        /// The loaded DataSets with the edits of the fields written into them.
        /// </summary>
        public ICollection DataWindowGetDataSets()
        {
            return mContainer.GetDataSets();
        }

        /// <summary>
        /// True when every field is valid (required fields filled, values of the right type).
        /// </summary>
        public bool DataWindowValidateData()
        {
            return mContainer.DoValidation();
        }

        public void ClearDWControls()
        {
            mContainer.ClearDWControls();
        }

        public void RefreshData()
        {
            mContainer.RefreshData();
        }

        public bool ReadOnly
        {
            get { return mContainer.ReadOnly; }
            set { mContainer.ReadOnly = value; }
        }

        public List<string> ReadOnlyDataSetNames
        {
            get { return mContainer.ReadOnlyDataSetNames; }
            set { mContainer.ReadOnlyDataSetNames = value; }
        }

        public void SetHasChanges(bool aHasChanges)
        {
            mContainer.SetHasChanges(aHasChanges);
        }

        public void UnRegisterDWTabs_Load()
        {
            mContainer.dwTabs1.UnRegisterLoad();
        }

        public int GetCurrentTabIndex()
        {
            return mContainer.GetCurrentTabIndex();
        }

        public void ChangeTab(int aIndex)
        {
            mContainer.ChangeTabIndex(aIndex);
        }

        public void ChangeTab(string aTabName)
        {
            mContainer.ChangeTab(aTabName);
        }

        #endregion
    }
}
