// Part of the Infragistics stand-in: the bands of a layout (band 0 is the bound list, the others its child lists).
using Infragistics.Shared;

namespace Infragistics.Win.UltraWinGrid
{
    public class BandsCollection : KeyedCollectionBase<UltraGridBand>
    {
        private readonly UltraGridLayout mLayout;

        internal BandsCollection(UltraGridLayout layout)
        {
            mLayout = layout;
        }

        public UltraGridLayout Layout { get { return mLayout; } }

        /// <summary>Band 0 exists even before binding, so that layouts can be set up first.</summary>
        public override UltraGridBand this[int index]
        {
            get
            {
                if (index == 0 && Count == 0) Add(new UltraGridBand(string.Empty, -1));
                return base[index];
            }
        }

        internal UltraGridBand Add(UltraGridBand band)
        {
            band.mLayout = mLayout;
            InternalAdd(band);
            return band;
        }

        internal void Clear()
        {
            InternalClear();
        }
    }

    /// <summary>Designer helper: bands declared in InitializeComponent before binding.</summary>
    public class BandsSerializer
    {
        private readonly UltraGridLayout mLayout;

        internal BandsSerializer(UltraGridLayout layout)
        {
            mLayout = layout;
        }

        public void Add(UltraGridBand band)
        {
            UltraGridBand existing = mLayout.Bands.Find(band.Key);
            if (existing == null && mLayout.Bands.Count == 1 && string.IsNullOrEmpty(mLayout.Bands[0].Key) && band.ParentIndex < 0)
            {
                mLayout.Bands.Clear();
            }
            else if (existing != null)
            {
                mLayout.Bands.InternalRemove(existing);
            }
            mLayout.Bands.Add(band);
        }
    }
}
