namespace Velneto.LandeTor.Datastore.WebReference
{
    /// <summary>
    /// The program's own additions to the generated SPSDetail DataSet.
    /// </summary>
    public partial class SPSDetail
    {
        public partial class SPS_ITEMDataTable
        {
            /// <summary>Name of the display-only description column that screens add to item tables.</summary>
            public const string TmpDescCol = "TMP_DESC";
        }
    }
}
