using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text;

namespace Velneto.LandeTor.Datastore.WebReference
{
    /// <summary>
    /// The typed DataSets that a form works on, carried together between the program and the server:
    /// a load returns the ones that belong to the context, a save sends them back.
    /// </summary>
    [Serializable]
    public partial class DataSetContainer
    {
        public PatientDetail patientDetail { get; set; }
        public PatientDetail mergedPatientDetail { get; set; }
        public VisitDetail visitDetail { get; set; }
        public VisitDetail mergedVisitDetail { get; set; }
        public OrderDetail orderDetail { get; set; }
        public SPSDetail spsDetail { get; set; }
        public PPSDetail ppsDetail { get; set; }
        public ReportDetail reportDetail { get; set; }
        public DictationDetail dictationDetail { get; set; }
        public ProtocolDetail protocolDetail { get; set; }
        public PatientFolderDetail patientFolderDetail { get; set; }
        public MessagingDetail messageDetail { get; set; }
        public DataSet ppsMessage { get; set; }
        public ScanDocumentList scanDocumentList { get; set; }
        public ScanDocumentDetail scanDocumentDetail { get; set; }
        public OrderRules orderRulesDetail { get; set; }
        public FindingDetail findingDetail { get; set; }
        public DataSet pathologyDetail { get; set; }
        public MammoScreeningGroup mammoGroup { get; set; }
        public DataSet mammoMass { get; set; }

        /// <summary>Set by the server when the context was loaded without the right to change it.</summary>
        public bool ReadOnly { get; set; }

        /// <summary>Set by the server when the study is held by another user.</summary>
        public bool IsOnHold { get; set; }

        /// <summary>How the server is to treat its validation rules when this container is saved.</summary>
        public RulesValidationOverride ValidationRulesOverrideType { get; set; }

        /// <summary>The DataSet-valued properties, in declaration order.</summary>
        public static PropertyInfo[] DataSetProperties
        {
            get
            {
                return typeof(DataSetContainer).GetProperties(BindingFlags.Public | BindingFlags.Instance)
                    .Where(p => typeof(DataSet).IsAssignableFrom(p.PropertyType) && p.CanWrite)
                    .OrderBy(p => p.MetadataToken).ToArray();
            }
        }

        /// <summary>The property that carries a DataSet of this name ("" when there is none).</summary>
        public static string dataSetNameToPropertyName(string aDataSetName)
        {
            foreach (PropertyInfo p in DataSetProperties)
            {
                if (p.PropertyType != typeof(DataSet) && p.PropertyType.Name == aDataSetName)
                    return p.Name;
            }
            return "";
        }

        /// <summary>The DataSets carried, without the empty slots.</summary>
        public ArrayList toDataSetArrayList()
        {
            ArrayList list = new ArrayList();
            foreach (PropertyInfo p in DataSetProperties)
            {
                DataSet ds = (DataSet)p.GetValue(this, null);
                if (ds != null)
                    list.Add(ds);
            }
            return list;
        }

        /// <summary>Puts each DataSet of the list into the property of its type.</summary>
        public void PopulateFromArrayList(ICollection aDataSets)
        {
            foreach (object o in aDataSets)
            {
                DataSet ds = o as DataSet;
                if (ds == null)
                    continue;
                PropertyInfo target = DataSetProperties.FirstOrDefault(p => p.PropertyType == ds.GetType())
                    ?? DataSetProperties.FirstOrDefault(p => p.PropertyType.IsInstanceOfType(ds) && p.GetValue(this, null) == null);
                if (target != null)
                    target.SetValue(this, ds, null);
            }
        }

        /// <summary>True when no carried DataSet holds a row.</summary>
        public bool isEmpty()
        {
            foreach (DataSet ds in toDataSetArrayList())
            {
                foreach (DataTable t in ds.Tables)
                {
                    if (t.Rows.Count > 0)
                        return false;
                }
            }
            return true;
        }

        /// <summary>A deep copy: every DataSet copied with its rows and their states.</summary>
        public DataSetContainer Copy()
        {
            DataSetContainer copy = (DataSetContainer)MemberwiseClone();
            foreach (PropertyInfo p in DataSetProperties)
            {
                DataSet ds = (DataSet)p.GetValue(this, null);
                if (ds != null)
                    p.SetValue(copy, ds.Copy(), null);
            }
            return copy;
        }

        /// <summary>A description for logs that names the DataSets and row counts, without any values.</summary>
        public string Anonymize()
        {
            StringBuilder sb = new StringBuilder("DataSetContainer");
            foreach (PropertyInfo p in DataSetProperties)
            {
                DataSet ds = (DataSet)p.GetValue(this, null);
                if (ds == null)
                    continue;
                sb.Append(' ').Append(p.Name).Append('[');
                sb.Append(string.Join(",", ds.Tables.Cast<DataTable>().Select(t => t.TableName + ":" + t.Rows.Count)));
                sb.Append(']');
            }
            if (ReadOnly)
                sb.Append(" ReadOnly");
            return sb.ToString();
        }
    }
}
