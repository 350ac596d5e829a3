/*
 * Resolves QA audit configuration codes into their keys or rows and tests whether an individual
 * audit row is on hold. Each lookup filters one table of the QAAuditConfig dataset passed in by
 * its CODE column and calls Single. Callers therefore get an exception when the code matches no
 * row or more than one row.
 */
namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers.QA
{
    using Velneto.LandeTor.Datastore.WebReference;
    using System.Linq;
    using System.Diagnostics;

    internal static class Extensions
    {
        internal static decimal GetFeedbackTypeKey(this QAAuditConfig dsQAConfig, string sFeedbackTypeCode)
        {
            // The assert only runs in debug builds; in release a null dataset fails with an
            // exception when its table is read.
            Debug.Assert(dsQAConfig != null);

            // The CODE match uses string equality, so it is case-sensitive: "abc" does not match a
            // row coded "ABC".
            var qfKey =
                from drFeedbackType in dsQAConfig.QA_FEEDBACK_TYPE.Cast<QAAuditConfig.QA_FEEDBACK_TYPERow>()
                where drFeedbackType.CODE == sFeedbackTypeCode
                select drFeedbackType.QA_FEEDBACK_TYPE_KEY;
            // The query is deferred and only runs here.
            return qfKey.Single();
        }

        internal static decimal GetGeneralAuditStatusKey(this QAAuditConfig dsQAConfig, string sGenStatusCode)
        {
            Debug.Assert(dsQAConfig != null);

            var qfKey =
                from drGenAuditStatus in dsQAConfig.QA_GENERAL_AUDIT_STATUS.Cast<QAAuditConfig.QA_GENERAL_AUDIT_STATUSRow>()
                where drGenAuditStatus.CODE == sGenStatusCode
                select drGenAuditStatus.QA_GENERAL_AUDIT_STATUS_KEY;
            return qfKey.Single();
        }

        internal static decimal GetIndividualAuditStatusKey(this QAAuditConfig dsQAConfig, string sIndStatusCode)
        {
            Debug.Assert(dsQAConfig != null);

            var qfKey =
                from drIndAuditStatus in dsQAConfig.QA_INDIVIDUAL_AUDIT_STATUS.Cast<QAAuditConfig.QA_INDIVIDUAL_AUDIT_STATUSRow>()
                where drIndAuditStatus.CODE == sIndStatusCode
                select drIndAuditStatus.QA_INDIVIDUAL_AUDIT_STATUS_KEY;
            return qfKey.Single();
        }

        internal static QAAuditConfig.QA_FEEDBACK_TYPERow GetAuditTypeRow(this QAAuditConfig dsQAConfig, string reqAuditTypeCode)
        {
            Debug.Assert(dsQAConfig != null);

            var auditTypeRow =
                from drAuditType in dsQAConfig.QA_FEEDBACK_TYPE.Cast<QAAuditConfig.QA_FEEDBACK_TYPERow>()
                where drAuditType.CODE == reqAuditTypeCode
                select drAuditType;
            return auditTypeRow.Single();
        }

        internal static bool IsOnHold(this PPSDetail.QA_STUDY_INDIVIDUAL_AUDITRow indivAuditRow)
        {
            // The null check comes first because reading a typed column that holds DBNull throws;
            // a null value counts as not on hold.
            return !indivAuditRow.IsHOLD_CONFIRMATIONNull() &&
                    indivAuditRow.HOLD_CONFIRMATION == "Y";
        }
    }
}
