// Part of the Infragistics stand-in: a value list whose items come from a bound list (DataView, DataTable, list of objects).
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace Infragistics.Win
{
    public class BindableValueList : ValueList, ISupportInitialize
    {
        private object mDataSource;
        private string mDataMember = string.Empty, mDisplayMember = string.Empty, mValueMember = string.Empty;
        private readonly ValueListItemsCollection mBoundItems = new ValueListItemsCollection();
        private List<ValueListItem> mCache;
        private IBindingList mHooked;

        public BindableValueList()
        {
        }

        public BindableValueList(object dataSource, string dataMember, string displayMember, string valueMember)
        {
            mDataSource = dataSource;
            mDataMember = dataMember ?? string.Empty;
            mDisplayMember = displayMember ?? string.Empty;
            mValueMember = valueMember ?? string.Empty;
        }

        public object DataSource { get { return mDataSource; } set { mDataSource = value; mCache = null; } }
        public string DataMember { get { return mDataMember; } set { mDataMember = value ?? string.Empty; mCache = null; } }
        public string DisplayMember { get { return mDisplayMember; } set { mDisplayMember = value ?? string.Empty; mCache = null; } }
        public string ValueMember { get { return mValueMember; } set { mValueMember = value ?? string.Empty; mCache = null; } }
        public BindingContext BindingContext { get; set; }

        public void SetDataBinding(object dataSource, string dataMember)
        {
            mDataSource = dataSource;
            mDataMember = dataMember ?? string.Empty;
            mCache = null;
        }

        public override ValueListItemsCollection ValueListItems
        {
            get
            {
                if (mDataSource == null) return base.ValueListItems;
                mBoundItems.Clear();
                foreach (ValueListItem item in GetItems()) mBoundItems.Add(item);
                return mBoundItems;
            }
        }

        /// <summary>Reads the items from the data source (kept until a bound list reports a change).</summary>
        public override IList<ValueListItem> GetItems()
        {
            if (mDataSource == null) return base.GetItems();
            if (mCache != null) return mCache;
            List<ValueListItem> items = new List<ValueListItem>();
            IList list = ListBindingHelper.GetList(mDataSource, mDataMember) as IList;
            if (list == null) return items;
            IBindingList bl = list as IBindingList;
            if (bl != mHooked)
            {
                if (mHooked != null) mHooked.ListChanged -= OnSourceChanged;
                mHooked = bl;
                if (bl != null) bl.ListChanged += OnSourceChanged;
            }
            PropertyDescriptorCollection props = ListBindingHelper.GetListItemProperties(list);
            PropertyDescriptor display = string.IsNullOrEmpty(mDisplayMember) ? null : props.Find(mDisplayMember, true);
            PropertyDescriptor value = string.IsNullOrEmpty(mValueMember) ? display : props.Find(mValueMember, true);
            foreach (object row in list)
            {
                object dataValue = value == null ? row : value.GetValue(row);
                object shown = display == null ? row : display.GetValue(row);
                items.Add(new ValueListItem(dataValue, shown == null ? string.Empty : shown.ToString()) { Tag = row });
            }
            if (bl != null) mCache = items;
            return items;
        }

        private void OnSourceChanged(object sender, ListChangedEventArgs e)
        {
            mCache = null;
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }
}
