/*
 * Calls three rule helpers directly, without their screens: link validation between two studies,
 * the approval-rule check for signing, and the text-search filters that turn panel controls into
 * criteria. Study builds a RISContext from a server worklist row, SignContext builds an in-memory
 * PPS detail, and Filter and Criteria reach the filter types by reflection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using RIS.Tests.Support;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.UI.Main_Components.ApprovalRules;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Utils;
using Xunit;
using static RIS.Tests.Support.Members;

namespace RIS.Tests.QA
{
    public class RuleTests : QATest
    {
        /// <summary>
        /// Copies the server's SITE_WORKLIST row into a new typed table, so CreateContextFromWLRow
        /// gets a row of the shape it reads. With aWithDetail, the PPS details are fetched for the
        /// context's PPS key and set on its DSC.
        /// </summary>
        private static RISContext Study(decimal aSiteWorklistKey, bool aWithDetail = false)
        {
            var table = new WorklistTable().SITE_WORKLIST;
            // Worklist rows carry the report key (patient history rows do; the link rules need it).
            table.Columns.Add("REPORT_KEY", typeof(decimal));
            table.ImportRow(ServerRow("SITE_WORKLIST", "SITE_WORKLIST_KEY", aSiteWorklistKey));
            RISContext context = RISContext.CreateContextFromWLRow(table.Rows[0]);
            if (aWithDetail)
            {
                context.DSC = new DataSetContainer { ppsDetail = RISDataStore.getInstance().getPPSDetails(context.PPSKEY) };
            }
            return context;
        }

        [Fact]
        public void Link_validation_accepts_a_free_study_and_refuses_itself_a_reported_one_and_one_without_PPS()
        {
            QAShell.Start();
            RISContext current = Study(9101, true);
            string message;

            // A current study with details against a free one passes; on failure the helper's
            // message is shown.
            Assert.True(LinkValidationHelper.IsStudyValidForLink(current, Study(9102), false, out message), message);

            Assert.False(LinkValidationHelper.IsStudyValidForLink(current, Study(9101), false, out message));
            Assert.Contains("to itself", message);

            RISContext reported = Study(9102);
            // Setting a report key on the candidate's row alone is enough to make it count as
            // reported.
            reported.WorklistRow["REPORT_KEY"] = 804m;
            Assert.False(LinkValidationHelper.IsStudyValidForLink(current, reported, false, out message));
            Assert.Contains("already has a report", message);

            // Study 901 is refused with the PPS-level message.
            Assert.False(LinkValidationHelper.IsStudyValidForLink(current, Study(901), false, out message));
            Assert.Contains("not in PPS level", message);
        }

        /// <summary>
        /// Builds a PPS detail holding one PPS row with fixed PPS key and modality, plus empty
        /// order and visit details. Only the PPS code key varies between calls.
        /// </summary>
        private static DataSetContainer SignContext(decimal aSPSCodeKey)
        {
            var pps = new PPSDetail();
            var row = pps.PPS.NewPPSRow();
            row.PPS_KEY = 9199;
            row.PPS_CODE_KEY = aSPSCodeKey;
            row.MODALITY_KEY = 1;
            pps.PPS.AddPPSRow(row);
            return new DataSetContainer { ppsDetail = pps, orderDetail = new OrderDetail(), visitDetail = new VisitDetail() };
        }

        [Fact]
        public void Approval_rules_let_a_user_sign_only_studies_that_meet_every_criterion_of_an_active_rule()
        {
            // For the radiologist, code key 11001 meets an active rule and code key 3 does not. A
            // null container gives false rather than throwing.
            Session.LoginAs(Session.Radiologist);
            Assert.True(ApprovalRuleHelper.ValidApprovalRuleExist(SignContext(11001)));
            Assert.False(ApprovalRuleHelper.ValidApprovalRuleExist(SignContext(3)));
            Assert.False(ApprovalRuleHelper.ValidApprovalRuleExist(null));

            // A user with no rule of their own may not sign under rules.
            Session.LoginAs(Session.Administrator);
            Assert.False(ApprovalRuleHelper.ValidApprovalRuleExist(SignContext(1)));
        }

        private static object Filter(string aType)
        {
            // The base filter type is looked up by its full name in the assembly that holds
            // LinkValidationHelper. Its static GetTextSearchFilter is called with the enum value
            // parsed from the kind's name.
            Type baseType = typeof(LinkValidationHelper).Assembly.GetType("Velneto.LandeTor.UI.Main_Components.TextSearch.Filters.BaseTextSearchFilter");
            return baseType.GetMethod("GetTextSearchFilter").Invoke(null, new object[] { Enum.Parse(typeof(ReportSearchFilterTypes), aType) });
        }

        private static List<object> Criteria(object aFilter, params Control[] aControls)
        {
            try
            {
                // Reflection wraps anything the filter throws in TargetInvocationException. The
                // inner exception is rethrown so ThrowsAny sees the filter's own error.
                return (List<object>)aFilter.GetType().GetMethod("GetFilterCriteria").Invoke(aFilter, new object[] { aControls.ToList() });
            }
            catch (TargetInvocationException ex)
            {
                throw ex.InnerException;
            }
        }

        private static TextBox Box(string aText, int aTabIndex = 0)
        {
            // TabIndex is set because the Between filter orders its controls by it.
            return new TextBox { Text = aText, TabIndex = aTabIndex };
        }

        [Fact]
        public void Text_search_filters_read_their_panels_by_kind()
        {
            Assert.Equal("RegularTextSearchFilter", Filter("FreeText").GetType().Name);
            Assert.Equal("OrTextSearchFilter", Filter("Equals").GetType().Name);
            Assert.Equal("BetweenTextSearchFilter", Filter("Range").GetType().Name);
            Assert.Equal("GridTextSearchFilter", Filter("List").GetType().Name);

            // Free text: one control; empty means the panel is not used.
            Assert.Null(Criteria(Filter("FreeText"), Box("")));
            Assert.Equal(new object[] { "fracture" }, Criteria(Filter("FreeText"), Box("fracture")));
            // The free-text filter throws when given two controls.
            Assert.ThrowsAny<Exception>(() => Criteria(Filter("FreeText"), Box("a"), Box("b")));

            // Or: used when any control is filled; empty ones are left out.
            Assert.Equal(new object[] { "CT" }, Criteria(Filter("Equals"), Box(""), Box("CT", 1)));
            // With every control empty, the Or filter returns null, as for an unused panel.
            Assert.Null(Criteria(Filter("Equals"), Box(""), Box("", 1)));

            // Between: both ends, in tab order.
            Assert.Null(Criteria(Filter("Range"), Box("1"), Box("", 1)));
            // The boxes are passed as 9 at tab 1, then 1 at tab 0. The result is 1 then 9, ordered
            // by tab index, not by list order.
            Assert.Equal(new object[] { "1", "9" }, Criteria(Filter("Range"), Box("9", 1), Box("1", 0)));
            // A Between panel with a single control throws.
            Assert.ThrowsAny<Exception>(() => Criteria(Filter("Range"), Box("1")));
        }
    }
}
