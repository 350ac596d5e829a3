using System.Data;
using Velneto.LandeTor.Datastore.WebReference;

namespace Velneto.LandeTor.Infrastructure
{
    /// <summary>
    /// The schema of the MODALITY table (the typed lookup's columns), for building tables with
    /// the same column names and types.
    /// </summary>
    public static class MODALITY
    {
        private static readonly Modality.MODALITYDataTable mSchema = new Modality().MODALITY;

        public static DataColumn MODALITY_KEYColumn
        {
            get { return mSchema.MODALITY_KEYColumn; }
        }

        public static DataColumn CODEColumn
        {
            get { return mSchema.CODEColumn; }
        }

        public static DataColumn DESCRIPTIONColumn
        {
            get { return mSchema.DESCRIPTIONColumn; }
        }
    }
}
