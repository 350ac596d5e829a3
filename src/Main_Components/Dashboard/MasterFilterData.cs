/*
 * Holds the dashboard master filter selections (dates, org keys, patient classes) and a size, and
 * converts them to and from XML. BuildXML returns an element named after the runtime type, while
 * LoadXML expects a parent element containing that child, so a caller saving and loading must wrap
 * the built element. Size is kept as two separate SizeHeight and SizeWidth elements.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Xml.XPath;
using Velneto.LandeTor.r2Dashboard;
using System.Drawing;

namespace Velneto.LandeTor.UI.Main_Components.Dashboard
{
	public class MasterFilterData
	{
		private List<Object> mlsOrgKeys = new List<Object>();
		public List<Object> OrgKeys { get { return mlsOrgKeys; } set { mlsOrgKeys = value; } }

		private List<Object> mlsPatientClass = new List<Object>();
		public List<Object> PatientClass { get { return mlsPatientClass; } set { mlsPatientClass = value; } }

		private List<Object> mDate = new List<Object>();
		public List<Object> Date { get { return mDate; } set { mDate = value; } }

        private Size mSize;
        public Size Size { get { return this.mSize; } set { this.mSize = value; } }
		public XElement BuildXML()
		{
			XElement eDate = new XElement("Date");
			DashboardHelper.ConvertDateFilterValuesToElement(this.Date, eDate);

			// Named from the runtime type, so a subclass writes its own element name, and LoadXML
			// looks up the same name.
			XElement element = new XElement(this.GetType().Name);
			element.Add(
				eDate,
				DashboardHelper.ConvertDecimalFilterValuesToElement(this.OrgKeys, new XElement("OrgKeys"), true),
				DashboardHelper.ConvertDecimalFilterValuesToElement(this.PatientClass, new XElement("PatientClass"), true),
                new XElement("SizeHeight", this.Size.Height),
                new XElement("SizeWidth", this.Size.Width)
            );
			return element;
		}

		public void LoadXML(XElement element)
		{
			// The argument is the container, not the element BuildXML returns; if the child is
			// absent this is null and the next lines throw.
			XElement eMasterFilterData = element.Element(this.GetType().Name);

			XElement eDate = eMasterFilterData.Element("Date");
			this.Date = DashboardHelper.ConvertDateFilterElementToValues(eDate);
			this.OrgKeys = DashboardHelper.ConvertDecimalFilterElementToValues(eMasterFilterData.Element("OrgKeys"));
			this.PatientClass = DashboardHelper.ConvertDecimalFilterElementToValues(eMasterFilterData.Element("PatientClass"));
            // Size takes width first, so the order is swapped from how BuildXML writes them; a
            // missing element gives a null reference and non-numeric text makes Int32.Parse throw.
            this.Size = new Size(Int32.Parse(eMasterFilterData.Element("SizeWidth").Value), Int32.Parse(eMasterFilterData.Element("SizeHeight").Value));
        }
	}
}
