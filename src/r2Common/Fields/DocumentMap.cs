using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace r2Common.Fields
{
    /// <summary>
    /// The fields of a report document, kept beside it as XML (the report's MAP; an inserted
    /// document's map is the ".xml" file beside it), and the document's complete text as RTF.
    /// </summary>
    public class DocumentMap
    {
        /// <summary>
        /// How a value is put into a field.
        /// </summary>
        public enum FieldContentType
        {
            Text,
            RTF,
            Html
        }

        private static readonly XmlSerializer mSerializer = new XmlSerializer(typeof(DocumentMap));

        public List<Field> Fields = new List<Field>();

        public string RTFComplete;

        /// <summary>
        /// The fields of the last inserted document as its own map named them.
        /// </summary>
        [XmlIgnore]
        public List<Field> OldFields = new List<Field>();

        /// <summary>
        /// The same fields renamed for this document by the last insert.
        /// </summary>
        [XmlIgnore]
        public List<Field> NewFields = new List<Field>();

        /// <summary>
        /// An empty map for an empty text.
        /// </summary>
        public static DocumentMap Deserialize(string aXml)
        {
            if (string.IsNullOrEmpty(aXml) || aXml.Trim().Length == 0)
            {
                return new DocumentMap();
            }
            using (StringReader reader = new StringReader(aXml))
            {
                return (DocumentMap)mSerializer.Deserialize(reader);
            }
        }

        public string Serialize()
        {
            using (StringWriter writer = new StringWriter(CultureInfo.InvariantCulture))
            {
                mSerializer.Serialize(writer, this);
                return writer.ToString();
            }
        }

        public List<Field> GetFieldByName(string aName)
        {
            return Fields.Where(f => string.Equals(f.Name, aName, StringComparison.OrdinalIgnoreCase)).ToList();
        }

        public List<Field> GetFieldsByName(string aName, Type aFieldType)
        {
            return GetFieldByName(aName).Where(f => aFieldType == null || aFieldType.IsInstanceOfType(f)).ToList();
        }

        public List<Field> GetChildFields(Field aParent)
        {
            return aParent == null ? new List<Field>() : Fields.Where(f => f.ParentId == aParent.Id).ToList();
        }

        /// <summary>
        /// The distinct names of the document's fields (the data windows fill those).
        /// </summary>
        public List<string> GetFieldNamesInDocument()
        {
            return Fields.Where(f => !string.IsNullOrEmpty(f.Name)).Select(f => f.Name).Distinct(StringComparer.OrdinalIgnoreCase).ToList();
        }

        /// <summary>
        /// Adds the fields of a document inserted into the field aParentId: the map beside the
        /// document (same name, ".xml"). Each gets an id unique in this document; OldFields keeps
        /// them as they were, NewFields (returned) as they are now.
        /// </summary>
        public List<Field> InsertDocumentMap(string aParentId, string aDocumentFile)
        {
            OldFields = new List<Field>();
            NewFields = new List<Field>();
            string mapFile = Path.ChangeExtension(aDocumentFile, ".xml");
            if (!File.Exists(mapFile))
            {
                return NewFields;
            }
            DocumentMap inserted = Deserialize(File.ReadAllText(mapFile));
            Dictionary<string, string> newIds = new Dictionary<string, string>();
            HashSet<string> taken = new HashSet<string>(Fields.Select(f => f.Id));
            foreach (Field field in inserted.Fields)
            {
                string id = NewId(field.Name, taken);
                taken.Add(id);
                newIds[field.Id ?? string.Empty] = id;
            }
            foreach (Field field in inserted.Fields)
            {
                Field renamed = field.Clone();
                renamed.Id = newIds[field.Id ?? string.Empty];
                string parent;
                renamed.ParentId = field.ParentId != null && newIds.TryGetValue(field.ParentId, out parent) ? parent : aParentId;
                OldFields.Add(field);
                NewFields.Add(renamed);
                Fields.Add(renamed);
            }
            return NewFields;
        }

        /// <summary>
        /// Marks every field final (the report was signed off).
        /// </summary>
        public void FinalizeMap()
        {
            foreach (Field field in Fields)
            {
                field.Approved = true;
            }
        }

        private static string NewId(string aName, HashSet<string> aTaken)
        {
            string stem = new string((aName ?? "Field").Where(char.IsLetterOrDigit).ToArray());
            if (stem.Length == 0 || !char.IsLetter(stem[0]))
            {
                stem = "F" + stem;
            }
            int number = 1;
            string id;
            do
            {
                id = stem + "_" + number.ToString(CultureInfo.InvariantCulture);
                number++;
            }
            while (aTaken.Contains(id));
            return id;
        }
    }
}
