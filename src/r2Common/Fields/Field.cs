using System.Xml.Serialization;

namespace r2Common.Fields
{
    /// <summary>
    /// A named place (bookmark) in a report document, as its document map records it: its id in
    /// the document, the field it sits in, the data it shows, its text in the report and the text
    /// shown while it is empty.
    /// </summary>
    [XmlInclude(typeof(InternalField))]
    public class Field
    {
        [XmlAttribute]
        public string Id;

        [XmlAttribute]
        public string Name;

        [XmlAttribute]
        public string ParentId;

        /// <summary>
        /// The data the field shows: "DataSet.Table.Column" (empty for fields the user writes).
        /// </summary>
        [XmlAttribute]
        public string DataMember;

        [XmlAttribute]
        public bool Approved;

        public string ReportText;

        public string DisplayText;

        public Field Clone()
        {
            return (Field)MemberwiseClone();
        }

        public override string ToString()
        {
            return Name + " [" + Id + "]";
        }
    }
}
