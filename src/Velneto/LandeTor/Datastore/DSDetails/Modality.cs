namespace Velneto.LandeTor.Datastore.DSDetails
{
    /// <summary>
    /// The schema of the Modality DataSet, for its name and its tables' names and columns
    /// (the tables stay empty).
    /// </summary>
    public static class Modality
    {
        private static readonly WebReference.Modality mSchema = new WebReference.Modality();

        public static WebReference.Modality.MODALITYDataTable MODALITY
        {
            get { return mSchema.MODALITY; }
        }
    }
}
