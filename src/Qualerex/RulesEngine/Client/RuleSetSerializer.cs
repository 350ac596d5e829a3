/*
 * Builds an XML document whose root element has the caller's name and holds one child for each
 * usable public instance property of the given object. A DataSet value is inserted whole as its
 * own XML. A primitive, string, decimal, DateTime or enum value becomes an element named after the
 * property, with the value as text. Other types, null values, indexers and properties whose getter
 * throws are left out. A null object yields just the empty root.
 */
using System;
using System.Collections;
using System.Data;
using System.Reflection;
using System.Xml;

namespace Qualerex.RulesEngine.Client
{
    /// <summary>
    /// Turns the data rules run on into XML: each DataSet as its own XML, other objects as one
    /// element per public property of a simple type.
    /// </summary>
    public class RuleSetSerializer
    {
        public XmlDocument Serialize(object aData, string aRootName)
        {
            XmlDocument wDocument = new XmlDocument();
            XmlElement wRoot = wDocument.CreateElement(aRootName);
            wDocument.AppendChild(wRoot);
            if (aData == null)
            {
                return wDocument;
            }
            foreach (PropertyInfo wProperty in aData.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                // Indexers need arguments that GetValue is not given here, so they are skipped.
                if (wProperty.GetIndexParameters().Length > 0)
                {
                    continue;
                }
                object wValue;
                try
                {
                    wValue = wProperty.GetValue(aData, null);
                }
                catch (Exception)
                {
                    // A getter that throws drops only that one property.
                    continue;
                }
                DataSet wDataSet = wValue as DataSet;
                if (wDataSet != null)
                {
                    XmlDocument wDataSetXml = new XmlDocument();
                    // The GetXml text is parsed into a separate document, and ImportNode then
                    // copies its root in, because a node cannot be appended across documents.
                    wDataSetXml.LoadXml(wDataSet.GetXml());
                    wRoot.AppendChild(wDocument.ImportNode(wDataSetXml.DocumentElement, true));
                }
                else if (wValue != null && (wValue.GetType().IsPrimitive || wValue is string || wValue is decimal || wValue is DateTime || wValue.GetType().IsEnum))
                {
                    // EncodeLocalName turns the property name into a valid XML name.
                    XmlElement wElement = wDocument.CreateElement(XmlConvert.EncodeLocalName(wProperty.Name));
                    // A DateTime is written in round-trip form, keeping its Kind, so a UTC value
                    // ends in Z. Other values use the invariant culture, so 1.5m is written 1.5 in
                    // any locale.
                    wElement.InnerText = wValue is DateTime ? XmlConvert.ToString((DateTime)wValue, XmlDateTimeSerializationMode.RoundtripKind) : Convert.ToString(wValue, System.Globalization.CultureInfo.InvariantCulture);
                    wRoot.AppendChild(wElement);
                }
            }
            return wDocument;
        }
    }
}
