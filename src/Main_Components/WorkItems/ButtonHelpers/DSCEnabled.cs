/*
 * Enables or disables an action button from data in the form's current context. A DataSet is read
 * by reflection from a named DataSetContainer property and turned into XML, and an XPath
 * expression is evaluated over it. The check runs on OnReady, replacing Busy's plain re-enable,
 * and on OnDataRetrieved; Busy's OnBusy still disables the button.
 */
using System;
using System.Data;
using System.Xml;
using System.Xml.XPath;
using System.Windows.Forms;
using System.Reflection;

using Velneto.LandeTor.r2Common;
using Velneto.LandeTor.r2Common.Login;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.Lib.util;

namespace Velneto.LandeTor.UI.Main_Components.WorkItems.ButtonHelpers
{
    public class DSCEnabled : Busy
    {
        private string mDSCMember = "";
        /// <summary>
        /// The default expression is a string literal; the button is enabled only when the
        /// expression evaluates to exactly TRUE.
        /// </summary>
        private string mXPath = "'TRUE'";
        /// <summary>
        /// A value of -1 means the property holds a single DataSet; a non-negative value picks that
        /// element of an array-valued property.
        /// </summary>
        private int mIndex = -1;
        /// <summary>
        /// The member name is checked against DataSetContainer here, so a bad name fails when the
        /// helper is built rather than on each check.
        /// </summary>
        public DSCEnabled(ActionButton aButton, string aDSCMember, string aXPath)
            : base(aButton)
        {
            Type dsc = typeof(DataSetContainer);
            if (aDSCMember == "" || dsc.GetProperty(aDSCMember) == null)
            {
                throw new Exception("Invalid DataSetContainer Member specified for button " + aButton.Name);
            }
            mDSCMember = aDSCMember;
            mXPath = aXPath;
        }

        public DSCEnabled(ActionButton aButton, string aDSCNumber, int aIndex, string aXPath) :
            this(aButton, aDSCNumber, aXPath)
        {
            mIndex = aIndex;
        }

        //[ enable / disable toggle ]
        
        protected override void Button_OnParentFound(object sender, EventArgs e)
        {
            base.Button_OnParentFound(sender, e);
            EventHelper.RegisterEvent(mForm, "OnDataRetrieved", new EventHandler(mForm_OnDataRetrieved));
        }

        protected override void ParentContextForm_OnReady(object sender, EventArgs e)
        {
            check();
        }

        private void mForm_OnDataRetrieved(object sender, EventArgs e)
        {
            check();
        }

        private void check()
        {
            Type dsc = typeof(DataSetContainer);
            PropertyInfo memberInfo = dsc.GetProperty(mDSCMember);

            DataSet relPatientInfo = null;
            if (mIndex < 0)
            {
                relPatientInfo = (DataSet)memberInfo.GetValue(mForm.CurrentContext.DSC, null);
            }
            else
            {
                relPatientInfo = (DataSet)((Array)memberInfo.GetValue(mForm.CurrentContext.DSC, null)).GetValue(mIndex);
            }
            XmlDocument tdoc = new XmlDocument();
            tdoc.LoadXml(relPatientInfo.GetXml());
            XmlNamespaceManager tnsm = new XmlNamespaceManager(tdoc.NameTable);
            // The prefix ns is bound to the namespace of the document's first child node, so
            // expressions must address elements as ns:Name.
            tnsm.AddNamespace("ns", tdoc.ChildNodes[0].NamespaceURI);
            XPathNodeIterator t = tdoc.CreateNavigator().Select("/");
            t.MoveNext();
            XPathExpression texpr = t.Current.Compile(mXPath);
            texpr.SetContext(tnsm);
            // A boolean true converts to True and does not match, so the expression must yield the
            // string TRUE to enable the button.
            string status = Convert.ToString(t.Current.Evaluate(texpr));

            if (status == "TRUE")
            {
                mControl.Enabled = true;
            }
            else
            {
                mControl.Enabled = false;
            }
        }
    }
}
