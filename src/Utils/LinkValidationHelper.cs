/*
 * Decides whether a candidate study may be linked to, or unlinked from, the study whose report is
 * being worked on, and then applies that change to the in-memory datasets of the open form. Each
 * public validator runs a fixed sequence of private rule checks and returns false at the first one
 * that fails, passing that rule's text back through its out message. Several of these checks read
 * limits such as sign levels, flags and status keys from the SystemConfiguration singleton. Link
 * and Unlink first show any assigned-radiologist notice and, for an external reporting user on the
 * external reporting form, call the PACS; only then do they edit the PPS, LINKED_REPORT and report
 * tables. After the data change, Link, Unlink and UnlinkCurrentFromGroup recompute laterality and
 * finding dates and then either reload the active form's data windows or raise a worklist refresh.
 * The class keeps no state of its own: everything lives in the contexts passed in and in
 * application-wide singletons.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.DataWindow.DataWindowBase.Providers.Strategy.MammoStrategy;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.r2Common;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.ReportingController;
using Velneto.LandeTor.UI.Flags;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Main_Components.DataLocking;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.LinkStudies;
using Velneto.LandeTor.UI.Main_Components.WorkList;
using Velneto.LandeTor.UI.Views;
using Velneto.LandeTor.DataWindow.DataWindowBase;
using Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers;
using Velneto.LandeTor.Datastore.WebReference;
namespace Velneto.LandeTor.UI.Utils
{
    /// <summary>
    /// Contains only static members and no fields, so calls do not affect each other. Link, Unlink
    /// and UnlinkCurrentFromGroup never call the validators in this class. A caller must run the
    /// matching IsStudyValidForLink or IsStudyValidForUnlink overload itself to have the rules
    /// enforced before the data is changed.
    /// </summary>
    public class LinkValidationHelper
    {
        #region Private methods validation

        /// <summary>
        /// Validates if the cross order rule is applicable - if so validates if link is possible cross order.
        /// </summary>
        /// <param name="decCurrentOrderID">Current exams order.</param>
        /// <param name="decCandidateOrderID">Candidate exams order.</param>
        /// <param name="strErrorMessage">Error message.</param>
        /// <returns>True if link cross order is possible otherwise false.</returns>
        private static bool ValidateCrossOrder(decimal decCurrentOrderID, decimal decCandidateOrderID, out string strErrorMessage)
        {
            // Fails only when configuration forbids linking across orders and the two order IDs
            // differ; with the setting on, every pair passes. Example: orders 500 and 501 with
            // LinkingAllowedAcrossOrders false give false plus the order message, while orders 500
            // and 500 pass whatever the setting is. Both IDs and the outcome are logged for
            // tracing.
            Logging.Logger.Log(125514m, string.Format("ValidateCrossOrder started with current: {0}, candidate: {1}", decCurrentOrderID.ToString(), decCandidateOrderID.ToString()));
            bool bIsValid = true;
            // The out message is cleared first so that a passing result never carries text left
            // over from an earlier check in the caller's chain.
            strErrorMessage = string.Empty;
            if (!((SystemConfiguration)GUIConfiguration.getInstance()).LinkingAllowedAcrossOrders && decCurrentOrderID != decCandidateOrderID)
            {
                strErrorMessage = "This study is part of a different order. You cannot link this report.";
                bIsValid = false;
            }

            Logging.Logger.Log(125514m, string.Format("ValidateCrossOrder ended, returned: {0}, error message: {1}", bIsValid.ToString(), strErrorMessage));

            return bIsValid;
        }

        /// <summary>
        /// Validates that the current form is not a CAF for blind read workflow in which case we 
        /// cannot link report.
        /// </summary>
        /// <param name="frmActive">The active form.</param>
        /// <param name="strErrorMessage">Error message.</param>
        /// <returns>True if active form is blind read CAF, otherwise false.</returns>
        private static bool IsBlindReadCAF(RISForm frmActive, out string strErrorMessage)
        {
            // The decision rests on the runtime type of the active form alone: a
            // ContextAwareBlindRead form, or any subclass of it, blocks linking. A null form is
            // not of that type, so it passes. The return sense is inverted compared with
            // ValidateCrossOrder: here true means the rule fails.
            Logging.Logger.Log(125514m, "IsBlindReadCAF started");
            bool bIsBlindReadCAF = false;
            strErrorMessage = string.Empty;
            if (frmActive is ContextAwareBlindRead)
            {
                strErrorMessage = "Linking functionality is disabled in Blind Read workflow";
                bIsBlindReadCAF = true;
            }

            Logging.Logger.Log(125514m, string.Format("IsBlindReadCAF ended, returned: {0}, error message: {1}", bIsBlindReadCAF.ToString(), strErrorMessage));
            return bIsBlindReadCAF;
        }

        /// <summary>
        /// Validate if the candidate has an unlinked flag.
        /// </summary>
        /// <param name="ugCandidateInclusionFlagsSignature">Candidate's inclusion flags signature.</param>
        /// <returns>True if candidate has the unlinked flag.</returns>
        private static bool CandidateHasUnlinkFlag(Infragistics.Win.UltraWinGrid.UltraGridCell ugCandidateInclusionFlagsSignature)
        {
            // Reports whether every bit of the configured UnlinkingStudyFlag is set in the
            // candidate's inclusion flags. Callers use a true result to exempt a candidate that
            // was flagged as unlinked from the "already has a report", "already dictated" and
            // "already linked" rules.
            Logging.Logger.Log(125514m, "CandidateHasUnlinkFlag started");
            ulong lCandidateInclusionFlags = 0;
            bool bCandidateHasUnlinkFlag = false;
            // A missing cell or a DBNull value counts as having no flags and gives false.
            // ulong.Parse throws on text that is not an unsigned integer, and nothing here catches
            // it, so the exception reaches the validator that called this method.
            if (ugCandidateInclusionFlagsSignature != null && !ugCandidateInclusionFlagsSignature.Value.Equals(DBNull.Value))
            {
                lCandidateInclusionFlags = ulong.Parse(ugCandidateInclusionFlagsSignature.Value.ToString());
                // OR-ing in the mask leaves the value unchanged only when all of the mask's bits
                // are already present. Example: flags 11 (binary 1011) and mask 2 (0010) give 11,
                // which equals the flags, so the result is true; mask 4 (0100) gives 15, which
                // differs from 11, so the result is false.
                if ((lCandidateInclusionFlags | ((SystemConfiguration)GUIConfiguration.getInstance()).UnlinkingStudyFlag) == lCandidateInclusionFlags)
                {
                    bCandidateHasUnlinkFlag = true;
                }
            }

            Logging.Logger.Log(125514m, "CandidateHasUnlinkFlag ended, returned: " + bCandidateHasUnlinkFlag.ToString());
            return bCandidateHasUnlinkFlag;
        }

        /// <summary>
        /// Validates if the candidate study is linked to another study.
        /// </summary>
        /// <param name="decCurrentLinkedID">Current linked id.</param>
        /// <param name="decCandidateLinkedID">Candidate study's linked id.</param>
        /// <param name="strErrorMessage">Error message.</param>
        /// <returns>True if candidate is linked to other study, otherwise false.</returns>
        private static bool CandidateAlreadyLinkedToAnother(decimal decCurrentLinkedID, decimal decCandidateLinkedID, out string strErrorMessage)
        {
            // Zero stands for "not linked" on either side. The candidate counts as linked
            // elsewhere only when both IDs are non-zero and they differ. Example: current 7 and
            // candidate 9 give true; current 0 and candidate 9 give false, because an unlinked
            // current study has no group for the candidate to conflict with.
            Logging.Logger.Log(125514m, "CandidateAlreadyLinkedToAnother started");
            bool bCandidateAlreadyLinked = false;
            strErrorMessage = string.Empty;
            if (decCandidateLinkedID != decimal.Zero && decCurrentLinkedID != decimal.Zero && decCandidateLinkedID != decCurrentLinkedID)
            {
                strErrorMessage = "This study is already linked to another study. It cannot be linked to this report.";
                bCandidateAlreadyLinked = true;
            }

            Logging.Logger.Log(125514m, string.Format("CandidateAlreadyLinkedToAnother ended, returned: {0}, error message: {1}", bCandidateAlreadyLinked.ToString(), strErrorMessage));
            return bCandidateAlreadyLinked;
        }

        /// <summary>
        /// Validates if the candidate is already linked to the current study.
        /// </summary>
        /// <param name="decCurrentLinkedID">Current study's linked id.</param>
        /// <param name="decCandidateLinkedID">Candidate study's linked id.</param>
        /// <param name="strErrorMessage">Error message.</param>
        /// <returns>True if candidate is already linked to the current study, otherwise false.</returns>
        private static bool CandidateAlreadyLinkedToCurrent(decimal decCurrentLinkedID, decimal decCandidateLinkedID, out string strErrorMessage)
        {
            // Both IDs must be non-zero and equal. Example: 7 and 7 give true. Two unlinked
            // studies, 0 and 0, give false, so sharing the "no link" value is never mistaken for
            // sharing a group.
            Logging.Logger.Log(125514m, string.Format("CandidateAlreadyLinkedToCurrent started, current linked id: {0}, candidate linked id: {1}", decCurrentLinkedID, decCandidateLinkedID));
            bool bCandidateAlreadyLinked = false;
            strErrorMessage = string.Empty;
            if (decCandidateLinkedID != decimal.Zero && decCurrentLinkedID != decimal.Zero && decCandidateLinkedID == decCurrentLinkedID)
            {
                strErrorMessage = "This study is already linked to this report.";
                bCandidateAlreadyLinked = true;
            }

            Logging.Logger.Log(125514m, string.Format("CandidateAlreadyLinkedToCurrent ended, returned: {0}, error message: {1}", bCandidateAlreadyLinked.ToString(), strErrorMessage));
            return bCandidateAlreadyLinked;
        }

        /// <summary>
        /// Validates if the candidate is already linked to the current study.
        /// </summary>
        /// <param name="decCandidatePPSKey">Candidate study's pps key.</param>
        /// <param name="dtCurrentLinkedReport">Current study's linked reports.</param>
        /// <param name="decCurrentLinkedID">Current study's linked id.</param>
        /// <param name="decCandidateLinkedID">Candidate study's linked id.</param>
        /// <param name="strErrorMessage">Error message.</param>
        /// <returns>True if candidate is already linked to the current study, otherwise false.</returns>
        private static bool CandidateAlreadyLinkedToCurrent(decimal decCandidatePPSKey, PPSDetail.LINKED_REPORTDataTable dtCurrentLinkedReport, decimal decCurrentLinkedID, decimal decCandidateLinkedID, out string strErrorMessage)
        {
            // Checks the current study's LINKED_REPORT table first, looking up the candidate's PPS
            // key through the table's primary key, and only then falls back to the linked-ID
            // comparison. Whichever route matches, the same message is set, so the caller cannot
            // tell which route matched.
            Logging.Logger.Log(125514m, string.Format("CandidateAlreadyLinkedToCurrent started, candidate pps: {0}", decCandidatePPSKey));
            bool bCandidateAlreadyLinked = false;
            strErrorMessage = string.Empty;
            // Short-circuit evaluation means the linked-ID overload runs only when the PPS key is
            // not found in the table. Its message is then replaced on success at the next step, or
            // left empty on failure.
            if (dtCurrentLinkedReport.Rows.Contains(decCandidatePPSKey) || CandidateAlreadyLinkedToCurrent(decCurrentLinkedID, decCandidateLinkedID, out strErrorMessage))
            {
                strErrorMessage = "This study is already linked to this report.";
                bCandidateAlreadyLinked = true;
            }

            Logging.Logger.Log(125514m, string.Format("CandidateAlreadyLinkedToCurrent ended, returned: {0}, error message: {1}", bCandidateAlreadyLinked.ToString(), strErrorMessage));
            return bCandidateAlreadyLinked;
        }

        /// <summary>
        /// Validates if the candidate is already linked to the current study.
        /// </summary>
        /// <param name="decCandidatePPSKey">Candidate study's pps key.</param>
        /// <param name="gcCurrentContext">Current group context selector.</param>
        /// <param name="decCandidateLinkedID">Candidate study's linked id.</param>
        /// <param name="strErrorMessage">Error message.</param>
        /// <returns>True if candidate is already linked to the current study, otherwise false.</returns>
        private static bool CandidateAlreadyLinkedToCurrent(decimal decCandidatePPSKey, GroupContextSelector gcCurrentContext, decimal decCandidateLinkedID, out string strErrorMessage)
        {
            // Same idea as the LINKED_REPORT overload, but for a group of studies: membership is
            // tested with the selector's ContainsPPS, and the fallback compares the candidate's
            // linked ID with the group's own LinkedID.
            Logging.Logger.Log(125514m, string.Format("CandidateAlreadyLinkedToCurrent started, candidate pps: {0}", decCandidatePPSKey));
            bool bCandidateAlreadyLinked = false;
            strErrorMessage = string.Empty;
            if (gcCurrentContext.ContainsPPS(decCandidatePPSKey) || CandidateAlreadyLinkedToCurrent(gcCurrentContext.LinkedID, decCandidateLinkedID, out strErrorMessage))
            {
                bCandidateAlreadyLinked = true;
                strErrorMessage = "This study is already linked to this report.";
            }

            Logging.Logger.Log(125514m, string.Format("CandidateAlreadyLinkedToCurrent ended, returned: {0}, error message: {1}", bCandidateAlreadyLinked.ToString(), strErrorMessage));
            return bCandidateAlreadyLinked;
        }

        /// <summary>
        /// Validates if the candidate studies has a linked id and it is different then the current study's.
        /// </summary>
        /// <param name="decCandidateLinkedID">Candidate's linked id.</param>
        /// <param name="decCurrentLinkedID">Current study's linked id.</param>
        /// <param name="strErrorMessage">Error message.</param>
        /// <returns>True if candidate is linked, otherwise false.</returns>
        private static bool CandidateIsLinked(decimal decCandidateLinkedID, decimal decCurrentLinkedID, out string strErrorMessage)
        {
            // Three values mean "no linked ID": zero, minus one and decimal.MinValue. Any other
            // candidate ID that differs from the current one counts as a link to another group.
            // Example: candidate 9 and current 7 give true; candidate -1 and current 7 give false;
            // candidate 7 and current 7 give false.
            bool bCandidateIsLinked = false;
            strErrorMessage = string.Empty;
            if (decCandidateLinkedID != decimal.Zero && decCandidateLinkedID != decimal.MinusOne && decCandidateLinkedID != decimal.MinValue && decCandidateLinkedID != decCurrentLinkedID)
            {
                strErrorMessage = "This study is already linked to another study. It cannot be linked to this report.";
                bCandidateIsLinked = true;
            }

            return bCandidateIsLinked;
        }
        /// <summary>
        /// Validates if both worklist rows has the same reporting system
        /// </summary>
        /// <param name="worklistRow1">The worklist row which represents a study</param>
        /// <param name="worklistRow2">The worklist row which represents a study</param>
        /// <returns>True if both rows has the same reporting system</returns>
        private static bool ValidateReportingSystemsBySiteWorklistRows(DataRow worklistRow1, DataRow worklistRow2)
        {
            // A detached row no longer belongs to its table, so its columns cannot be relied on;
            // such a pair is treated as incompatible.
            if (worklistRow1.RowState == DataRowState.Detached || worklistRow2.RowState == DataRowState.Detached)
            {
                return false;
            }

            // Each row carries a one-letter reporting-system code, and the comparison below
            // recognises only "V", "R" and "B". A DBNull value turns into an empty string, which
            // matches none of the branches, so two rows with no code end up compatible.
            string authWorklistExamRep = worklistRow1["AVAILABLE_FOR_REP_SYSTEM"].ToString();
            string authWorklistExamLinkCandidateRep = worklistRow2["AVAILABLE_FOR_REP_SYSTEM"].ToString();

            // A plain "V" never pairs with a plain "R", in either order.
            if ((authWorklistExamRep.Equals("V") && authWorklistExamLinkCandidateRep.Equals("R")) ||
                (authWorklistExamRep.Equals("R") && authWorklistExamLinkCandidateRep.Equals("V")))
            {
                return false;
            }

            // A "B" candidate is resolved through the override setting for its own SPS code. When
            // the override is true, the candidate is treated as incompatible with a "V" current
            // study; when it is false, as incompatible with an "R" current study.
            if (authWorklistExamLinkCandidateRep.Equals("B"))
            {
                // A DBNull SPS code becomes a null decimal?, which boxes to null, and
                // Convert.ToDecimal turns null into 0. The override is therefore looked up for
                // code 0 rather than throwing an exception.
                decimal? spsCodeKey = worklistRow2["SPS_CODE_KEY"] != System.DBNull.Value ? (decimal?)worklistRow2["SPS_CODE_KEY"] : null;
                bool spsCodeVueReportingOverride = RisPacsSideBySideHelper.GetInstance().IsSpsCodeVueReportingOverrideBySPSCode(Convert.ToDecimal(spsCodeKey));

                if ((authWorklistExamRep.Equals("V") && spsCodeVueReportingOverride) ||
                    (authWorklistExamRep.Equals("R") && !spsCodeVueReportingOverride))
                {
                    return false;
                }
                else if (authWorklistExamRep.Equals("B"))
                {
                    // When both rows are "B", each row's own SPS code is resolved and the two
                    // override results must match. Example: current override false and candidate
                    // override true give false.
                    decimal? spsCodeKey1 = worklistRow1["SPS_CODE_KEY"] != System.DBNull.Value ? (decimal?)worklistRow1["SPS_CODE_KEY"] : null;
                    bool spsCodeVueReportingOverride1 = RisPacsSideBySideHelper.GetInstance().IsSpsCodeVueReportingOverrideBySPSCode(Convert.ToDecimal(spsCodeKey1));

                    if (spsCodeVueReportingOverride != spsCodeVueReportingOverride1)
                    {
                        return false;
                    }
                    return true;
                }
            }
            // This mirror case handles a "B" current study against a "V" or "R" candidate, using
            // the current row's SPS code. A "B" candidate paired with a "B" current study has
            // already returned above, so it never reaches this point.
            if (authWorklistExamRep.Equals("B"))
            {
                decimal? spsCodeKey = worklistRow1["SPS_CODE_KEY"] != System.DBNull.Value ? (decimal?)worklistRow1["SPS_CODE_KEY"] : null;
                bool spsCodeVueReportingOverride = RisPacsSideBySideHelper.GetInstance().IsSpsCodeVueReportingOverrideBySPSCode(Convert.ToDecimal(spsCodeKey));

                if ((authWorklistExamLinkCandidateRep.Equals("V") && spsCodeVueReportingOverride) ||
                   (authWorklistExamLinkCandidateRep.Equals("R") && !spsCodeVueReportingOverride))
                {
                    return false;
                }
            }

            // Everything else passes: two identical plain letters, unknown or empty codes, and "B"
            // pairs the override rules did not reject.
            return true;
        }

        //The method returns true only if the reporting system of both studies is the same
        public static bool ValidateReportingSystems(DataRow rcCurrentWorklistRow, DataRow rcLinkCandidateWorklistRow, out string strErrorMessage)
        {
            // Both rows must be non-null and their tables must have the AVAILABLE_FOR_REP_SYSTEM
            // column before the letter comparison runs. If either row or column is missing, the
            // method fails with the administrator message instead of assuming the systems match.
            bool validationResult = true;
            strErrorMessage = string.Empty;

            if (rcCurrentWorklistRow != null && rcCurrentWorklistRow.Table.Columns.Contains("AVAILABLE_FOR_REP_SYSTEM") &&
                rcLinkCandidateWorklistRow != null && rcLinkCandidateWorklistRow.Table.Columns.Contains("AVAILABLE_FOR_REP_SYSTEM"))
            {
                if (!ValidateReportingSystemsBySiteWorklistRows(rcCurrentWorklistRow, rcLinkCandidateWorklistRow))
                {
                    strErrorMessage = "You cannot link reports with different reporting system.";
                    validationResult = false;
                }
            }
            else
            {
                strErrorMessage = "The system cannot determine the study's reporting system. Please contact your administrator.";
                validationResult = false;
            }

            return validationResult;
        }

        /// <summary>
        /// Validates if the candidate report has an addendum.
        /// </summary>
        /// <param name="strAddendum">Candidate's report's Y or N addendum</param>
        /// <param name="strErrorMessage">Error message.</param>
        /// <returns>True if candidate report is with addendum, otherwise false.</returns>
        private static bool ReportHasAddendum(string strAddendum, out string strErrorMessage)
        {
            // Only the exact, case-sensitive string "Y" counts as an addendum; "y", "N" and the
            // empty string all pass. A null string would throw on Equals, so callers pass the
            // ADDENDUM field or a context property.
            Logging.Logger.Log(125514m, string.Format("ReportHasAddendum started, had addendum: {0}", strAddendum));
            bool bHasAddendum = false;
            strErrorMessage = string.Empty;
            if (strAddendum.Equals("Y"))
            {
                strErrorMessage = "You cannot link a report that contains an addendum.";
                bHasAddendum = true;
            }

            Logging.Logger.Log(125514m, string.Format("ReportHasAddendum ended, returned: {0}, error message: {1}", bHasAddendum.ToString(), strErrorMessage));
            return bHasAddendum;
        }

        /// <summary>
        /// Validates if the current study's report signed to an inadmissible sign level.
        /// </summary>
        /// <param name="decVerified1ByResourceIDKey">Verified 1 by resource id key</param>
        /// <param name="decVerified2ByResourceIDKey">Verified 2 by resource id key</param>
        /// <param name="decVerified3ByResourceIDKey">Verified 3 by resource id key</param>
        /// <param name="strErrorMessage">Error message</param>
        /// <returns>True if report is to inappropriate sign level, otherwise false</returns>
        private static bool StudyReportInSignLevel(decimal decVerified1ByResourceIDKey, decimal decVerified2ByResourceIDKey, decimal decVerified3ByResourceIDKey, out string strErrorMessage)
        {
            // Uses the site's configured SignLevel to decide which signature slots matter. A slot
            // counts as signed when it holds anything other than decimal.MinValue or zero, which
            // is why unset slots are read as zero by the callers. If SignLevel matches none of the
            // three configured keys, nothing is flagged.
            Logging.Logger.Log(125514m, string.Format("StudyReportInSignLevel started, sign1: {0}, sign2: {1}, sign3: {2}, site sign level: {3}", decVerified1ByResourceIDKey, decVerified2ByResourceIDKey, decVerified3ByResourceIDKey, ((SystemConfiguration)GUIConfiguration.getInstance()).SignLevel));
            bool bReportIsSignOff = false;
            strErrorMessage = string.Empty;
            if (((SystemConfiguration)GUIConfiguration.getInstance()).SignLevel == ((SystemConfiguration)GUIConfiguration.getInstance()).Signed1StatusKey)
            {
                // At the first level any of the three slots blocks. Example: slot 1 holds 57 and
                // slots 2 and 3 are zero, which gives true and the signed-off message.
                if (decVerified1ByResourceIDKey != decimal.MinValue && decVerified1ByResourceIDKey != decimal.Zero ||
                    decVerified2ByResourceIDKey != decimal.MinValue && decVerified2ByResourceIDKey != decimal.Zero ||
                    decVerified3ByResourceIDKey != decimal.MinValue && decVerified3ByResourceIDKey != decimal.Zero)
                {
                    strErrorMessage = "You cannot link an exam that has been signed off.";
                    bReportIsSignOff = true;
                }
            }
            else if (((SystemConfiguration)GUIConfiguration.getInstance()).SignLevel == ((SystemConfiguration)GUIConfiguration.getInstance()).Signed2StatusKey)
            {
                // At the second level only slots 2 and 3 count, so a report signed once still
                // passes. Example: 57, 0 and MinValue give false.
                if (decVerified2ByResourceIDKey != decimal.MinValue && decVerified2ByResourceIDKey != decimal.Zero ||
                    decVerified3ByResourceIDKey != decimal.MinValue && decVerified3ByResourceIDKey != decimal.Zero)
                {
                    strErrorMessage = "You cannot link an exam that has been signed off.";
                    bReportIsSignOff = true;
                }
            }
            else if (((SystemConfiguration)GUIConfiguration.getInstance()).SignLevel == ((SystemConfiguration)GUIConfiguration.getInstance()).Signed3StatusKey)
            {
                if (decVerified3ByResourceIDKey != decimal.MinValue && decVerified3ByResourceIDKey != decimal.Zero)
                {
                    strErrorMessage = "You cannot link an exam that has been signed off.";
                    bReportIsSignOff = true;
                }
            }

            Logging.Logger.Log(125514m, string.Format("StudyReportInSignLevel ended, returned: {0}, error message: {1}", bReportIsSignOff.ToString(), strErrorMessage));
            return bReportIsSignOff;
        }

        /// <summary>
        /// Validates if the candidate study reports sign level is valid for link.
        /// </summary>
        /// <param name="decVerified1ByResourceIDKey">Verified 1 by resource id key</param>
        /// <param name="decVerified2ByResourceIDKey">Verified 2 by resource id key</param>
        /// <param name="decVerified3ByResourceIDKey">Verified 3 by resource id key</param>
        /// <param name="strErrorMessage">Error message.</param>
        /// <returns>True if the candidate sign level is inappropriate, otherwise false.</returns>
        private static bool StudyReportInSigningLevelAllowedForLink(decimal decVerified1ByResourceIDKey, decimal decVerified2ByResourceIDKey, decimal decVerified3ByResourceIDKey, out string strErrorMessage)
        {
            // Same slot rules as StudyReportInSignLevel, but the threshold is
            // LinkingAllowedUntilSignStatus, and the message names the level that was reached. A
            // threshold of Signed2StatusKey blocks a report with a second or third signature while
            // allowing one with only the first.
            Logging.Logger.Log(125514m, string.Format("StudyReportInSigningLevelAllowedForLink started, sign1: {0}, sign2: {1}, sign3: {2}, site allows link up to sign level: {3}", decVerified1ByResourceIDKey, decVerified2ByResourceIDKey, decVerified3ByResourceIDKey, ((SystemConfiguration)GUIConfiguration.getInstance()).LinkingAllowedUntilSignStatus));
            bool bReportIsInValidSignLevel = false;
            strErrorMessage = string.Empty;
            if (((SystemConfiguration)GUIConfiguration.getInstance()).LinkingAllowedUntilSignStatus == ((SystemConfiguration)GUIConfiguration.getInstance()).Signed1StatusKey)
            {
                if (decVerified1ByResourceIDKey != decimal.MinValue && decVerified1ByResourceIDKey != decimal.Zero ||
                    decVerified2ByResourceIDKey != decimal.MinValue && decVerified2ByResourceIDKey != decimal.Zero ||
                    decVerified3ByResourceIDKey != decimal.MinValue && decVerified3ByResourceIDKey != decimal.Zero)
                {
                    strErrorMessage = "This report has already been signed, and therefore can not be linked.";
                    bReportIsInValidSignLevel = true;
                }
            }
            else if (((SystemConfiguration)GUIConfiguration.getInstance()).LinkingAllowedUntilSignStatus == ((SystemConfiguration)GUIConfiguration.getInstance()).Signed2StatusKey)
            {
                if (decVerified2ByResourceIDKey != decimal.MinValue && decVerified2ByResourceIDKey != decimal.Zero ||
                    decVerified3ByResourceIDKey != decimal.MinValue && decVerified3ByResourceIDKey != decimal.Zero)
                {
                    strErrorMessage = "This report has already been signed twice, and therefore can not be linked.";
                    bReportIsInValidSignLevel = true;
                }
            }
            else if (((SystemConfiguration)GUIConfiguration.getInstance()).LinkingAllowedUntilSignStatus == ((SystemConfiguration)GUIConfiguration.getInstance()).Signed3StatusKey)
            {
                if (decVerified3ByResourceIDKey != decimal.MinValue && decVerified3ByResourceIDKey != decimal.Zero)
                {
                    strErrorMessage = "This report has already been signed three times and therefore can not be linked.";
                    bReportIsInValidSignLevel = true;
                }
            }

            Logging.Logger.Log(125514m, string.Format("StudyReportInSigningLevelAllowedForLink ended, returned: {0}, error message: {1}", bReportIsInValidSignLevel.ToString(), strErrorMessage));
            return bReportIsInValidSignLevel;
        }


        /// <summary>
        /// Validates if the candidate study reports sign level is valid for unlink.
        /// </summary>
        /// <param name="decVerified1ByResourceIDKey">Verified 1 by resource id key</param>
        /// <param name="decVerified2ByResourceIDKey">Verified 2 by resource id key</param>
        /// <param name="decVerified3ByResourceIDKey">Verified 3 by resource id key</param>
        /// <param name="strErrorMessage">Error message.</param>
        /// <returns>True if the candidate sign level is inappropriate, otherwise false.</returns>
        private static bool StudyReportInSigningLevelAllowedForUnLink(decimal decVerified1ByResourceIDKey, decimal decVerified2ByResourceIDKey, decimal decVerified3ByResourceIDKey, out string strErrorMessage)
        {
            // Unlinking uses its own threshold, UnlinkingAllowedUntilSignStatus, so a site can
            // allow unlinking later, or earlier, in signing than linking. The slot tests and level
            // logic match the link version exactly.
            Logging.Logger.Log(125514m, string.Format("StudyReportInSigningLevelAllowedForUnLink started, sign1: {0}, sign2: {1}, sign3: {2}, site allows unlink up to sign level: {3}", decVerified1ByResourceIDKey, decVerified2ByResourceIDKey, decVerified3ByResourceIDKey, ((SystemConfiguration)GUIConfiguration.getInstance()).UnlinkingAllowedUntilSignStatus));
            bool bReportIsInValidSignLevel = false;
            strErrorMessage = string.Empty;
            if (((SystemConfiguration)GUIConfiguration.getInstance()).UnlinkingAllowedUntilSignStatus == ((SystemConfiguration)GUIConfiguration.getInstance()).Signed1StatusKey)
            {
                if (decVerified1ByResourceIDKey != decimal.MinValue && decVerified1ByResourceIDKey != decimal.Zero ||
                    decVerified2ByResourceIDKey != decimal.MinValue && decVerified2ByResourceIDKey != decimal.Zero ||
                    decVerified3ByResourceIDKey != decimal.MinValue && decVerified3ByResourceIDKey != decimal.Zero)
                {
                    strErrorMessage = "This report has already been signed, and therefore can not be unlinked.";
                    bReportIsInValidSignLevel = true;
                }
            }
            else if (((SystemConfiguration)GUIConfiguration.getInstance()).UnlinkingAllowedUntilSignStatus == ((SystemConfiguration)GUIConfiguration.getInstance()).Signed2StatusKey)
            {
                if (decVerified2ByResourceIDKey != decimal.MinValue && decVerified2ByResourceIDKey != decimal.Zero ||
                    decVerified3ByResourceIDKey != decimal.MinValue && decVerified3ByResourceIDKey != decimal.Zero)
                {
                    strErrorMessage = "This report has already been signed twice, and therefore can not be unlinked.";
                    bReportIsInValidSignLevel = true;
                }
            }
            else if (((SystemConfiguration)GUIConfiguration.getInstance()).UnlinkingAllowedUntilSignStatus == ((SystemConfiguration)GUIConfiguration.getInstance()).Signed3StatusKey)
            {
                if (decVerified3ByResourceIDKey != decimal.MinValue && decVerified3ByResourceIDKey != decimal.Zero)
                {
                    strErrorMessage = "This report has already been signed three times and therefore can not be unlinked.";
                    bReportIsInValidSignLevel = true;
                }
            }

            Logging.Logger.Log(125514m, string.Format("StudyReportInSigningLevelAllowedForUnLink ended, returned: {0}, error message: {1}", bReportIsInValidSignLevel.ToString(), strErrorMessage));
            return bReportIsInValidSignLevel;
        }

        /// <summary>
        /// Validates if the current context contains a dictation.
        /// </summary>
        /// <param name="decCurrentDictationKey">Current dictation key.</param>
        /// <returns>True if the current context has a dictation, otherwise false.</returns>
        private static bool CurrentHasDictation(decimal decCurrentDictationKey)
        {
            // Zero, minus one and decimal.MinValue all mean "no dictation"; any other key counts
            // as a dictation on the current study.
            Logging.Logger.Log(125514m, string.Format("CurrentHasDictation started, dictation key: {0}", decCurrentDictationKey));
            bool bCurrentHasDictation = false;
            if (decCurrentDictationKey != decimal.Zero && decCurrentDictationKey != decimal.MinusOne && decCurrentDictationKey != decimal.MinValue)
            {
                bCurrentHasDictation = true;
            }

            Logging.Logger.Log(125514m, string.Format("CurrentHasDictation ended, returned: {0}", bCurrentHasDictation.ToString()));
            return bCurrentHasDictation;
        }

        /// <summary>
        /// Validates if the current context contains a report.
        /// </summary>
        /// <param name="decCurrentReportKey">Current report key.</param>
        /// <param name="dscPrimaryDSC">Current study's dsc.</param>
        /// <returns>True if the current context has a report, otherwise false.</returns>
        private static bool CurrentHasReport(decimal decCurrentReportKey, DataSetContainer dscPrimaryDSC)
        {
            // Any one of three conditions is enough: a report key other than the three empty
            // values, at least one loaded REPORT row in the primary dataset container, or an
            // active ContextAwareExternalReportingForm. The last condition makes the result true
            // even when the keys and tables are empty.
            Logging.Logger.Log(125514m, string.Format("CurrentHasReport started, report key: {0}", decCurrentReportKey));
            bool bCurrentHasReport = false;
            if (((decCurrentReportKey != decimal.MinusOne) && (decCurrentReportKey != decimal.Zero) && (decCurrentReportKey != decimal.MinValue)) ||
                    dscPrimaryDSC != null && dscPrimaryDSC.reportDetail != null && dscPrimaryDSC.reportDetail.REPORT.Rows.Count > 0 ||  (RISShellView.getInstance().ActiveMdiChild is ContextAwareExternalReportingForm))
            {
                bCurrentHasReport = true;
            }

            Logging.Logger.Log(125514m, string.Format("CurrentHasReport ended, returned: {0}", bCurrentHasReport.ToString()));
            return bCurrentHasReport;
        }

        /// <summary>
        /// Validates if current study is linked to candidate and has open tab.
        /// </summary>
        /// <param name="frmActive">Current ActiveForm</param>
        /// <param name="decCandidatePPSKey">Candidate study's pps key.</param>
        /// <param name="dtCurrentLinkedReport">Current study's linked reports.</param>
        /// <param name="strErrorMessage">Error message.</param>
        /// <returns>True if the current is linked to candidate and has open tab, otherwise false.</returns>
        private static bool CurrentHasLinkedWithOpenTab(RISForm frmActive, decimal decCandidatePPSKey, PPSDetail.LINKED_REPORTDataTable dtCurrentLinkedReport, out string strErrorMessage)
        {
            // Scans the current study's LINKED_REPORT rows for the candidate's PPS key. A match on
            // a row already marked Deleted ends the scan with false, because the candidate is
            // being unlinked in this session. A match on a live row fails only if the shell still
            // finds a tab under the active form's RISName.
            Logging.Logger.Log(125514m, string.Format("CurrentHasLinkedWithOpenTab started, candidate pps key: {0}", decCandidatePPSKey));
            bool bIsLinkedWithOpenTab = false;
            strErrorMessage = string.Empty;
            foreach (PPSDetail.LINKED_REPORTRow lrDeletedRow in dtCurrentLinkedReport)
            {
                if (lrDeletedRow.RowState == DataRowState.Deleted)
                {
                    // A Deleted row throws if its current values are read, so its PPS key is read
                    // through the Original version instead.
                    if ((decimal)lrDeletedRow["PPS_KEY", DataRowVersion.Original] == decCandidatePPSKey)
                    {
                        break;
                    }
                }
                else if (lrDeletedRow.PPS_KEY == decCandidatePPSKey)
                {
                    // tabExists returns a non-null reference when a matching tab is open; null
                    // means no tab and the row does not block.
                    if (RISShellView.getInstance().tabExists(frmActive.RISName) != null)
                    {
                        strErrorMessage = "This report is linked or currently open. You cannot link this report.";
                        bIsLinkedWithOpenTab = true;
                    }
                }
            }

            Logging.Logger.Log(125514m, string.Format("CurrentHasLinkedWithOpenTab ended, returned: {0}, error message: {1}", bIsLinkedWithOpenTab.ToString(), strErrorMessage));
            return bIsLinkedWithOpenTab;
        }

        /// <summary>
        /// Validate if the current study is open in another tab.
        /// </summary>
        /// <param name="rcCurrentContext">Current's context.</param>
        /// <param name="strErrorMessage">Error message.</param>
        /// <returns>True if the current study is open in another tab otherwise false.</returns>
        private static bool CurrentIsOpenInAnotherTab(RISContext rcCurrentContext, out string strErrorMessage)
        {
            // The shell decides whether some tab other than the one in use holds the same context.
            // When it does, both link and unlink are refused, because edits in two tabs could
            // clash on the same study.
            Logging.Logger.Log(125514m, string.Format("CurrentIshOpenInAnotherTab started, candidate pps key: {0}", rcCurrentContext.PPSKEY));
            bool bIsCurrentOpenInAnotherMethodName = false;
            strErrorMessage = string.Empty;
            if (RISShellView.getInstance().AnotherTabExistsWithContext(rcCurrentContext))
            {
                strErrorMessage = "This report is currently open in another tab. You cannot link\\unlink this report.";
                bIsCurrentOpenInAnotherMethodName = true;
            }

            Logging.Logger.Log(125514m, string.Format("CurrentIshOpenInAnotherTab ended, returned: {0}, error message: {1}", bIsCurrentOpenInAnotherMethodName.ToString(), strErrorMessage));
            return bIsCurrentOpenInAnotherMethodName;
        }

        /// <summary>
        /// Validate if the candidate study has an open tab.
        /// </summary>
        /// <param name="rcCandidate">Candidate's context.</param>
        /// <param name="strErrorMessage">Error message.</param>
        /// <returns>True if the candidate study has an open tab otherwise false.</returns>
        private static bool CandidateIsOpenInAnotherTab(RISContext rcCandidate, out string strErrorMessage)
        {
            // The same tab test as for the current study, applied to the candidate's context. The
            // log lines here carry the CurrentHasLinkedWithOpenTab name.
            Logging.Logger.Log(125514m, string.Format("CurrentHasLinkedWithOpenTab started, candidate pps key: {0}", rcCandidate.PPSKEY));
            bool bIsCandidateOpenInAnotherMethodName = false;
            strErrorMessage = string.Empty;
            if (RISShellView.getInstance().AnotherTabExistsWithContext(rcCandidate))
            {
                strErrorMessage = "This report is currently open in another tab. You cannot link\\unlink this report.";
                bIsCandidateOpenInAnotherMethodName = true;
            }

            Logging.Logger.Log(125514m, string.Format("CurrentHasLinkedWithOpenTab ended, returned: {0}, error message: {1}", bIsCandidateOpenInAnotherMethodName.ToString(), strErrorMessage));
            return bIsCandidateOpenInAnotherMethodName;
        }

        /// <summary>
        /// Validates if the candidate context contains a dictation.
        /// </summary>
        /// <param name="decCandidateDictationKey">Candidate dictation key.</param>
        /// <param name="strErrorMessage">Error message.</param>
        /// <returns>True if the candidate context has a dictation, otherwise false.</returns>
        private static bool CandidateHasDictation(decimal decCandidateDictationKey, out string strErrorMessage)
        {
            // Unlike CurrentHasDictation, only zero means "no dictation" here. Minus one or
            // MinValue would count as dictated and block the link.
            Logging.Logger.Log(125514m, string.Format("CandidateHasDictation started, candidate dictation key: {0}", decCandidateDictationKey));
            bool bCandidateHasDictation = false;
            strErrorMessage = string.Empty;
            if (decCandidateDictationKey != decimal.Zero)
            {
                strErrorMessage = "This study has already been dictated, it cannot be linked.";
                bCandidateHasDictation = true;
            }

            Logging.Logger.Log(125514m, string.Format("CandidateHasDictation ended, returned: {0}, error message: {1}", bCandidateHasDictation.ToString(), strErrorMessage));
            return bCandidateHasDictation;
        }

        /// <summary>
        /// Validates if current and candidate are the same.
        /// </summary>
        /// <param name="decCurrentPPSKey">Current study's pps key.</param>
        /// <param name="decCandidatePPSKey">Candidate study's pps key.</param>
        /// <param name="strErrorMessage">Error message.</param>
        /// <returns>True if the current and candidate are the same, otherwise false.</returns>
        private static bool CandidateIsCurrent(decimal decCurrentPPSKey, decimal decCandidatePPSKey, out string strErrorMessage)
        {
            // Compares PPS keys only. Equal keys give the self-link message, which is shared by
            // the link and unlink paths.
            Logging.Logger.Log(125514m, string.Format("CandidateIsCurrent started, current pps: {0}, candidate pps: {1}", decCurrentPPSKey, decCandidatePPSKey));
            bool bCandidateIsCurrent = false;
            strErrorMessage = string.Empty;
            if (decCurrentPPSKey == decCandidatePPSKey)
            {
                strErrorMessage = "Cannot unlink\\link a study to itself";
                bCandidateIsCurrent = true;
            }

            Logging.Logger.Log(125514m, string.Format("CandidateIsCurrent ended, returned: {0}, error message: {1}", bCandidateIsCurrent.ToString(), strErrorMessage));
            return bCandidateIsCurrent;
        }

        /// <summary>
        /// Validates if the candidate studies has a PPS.
        /// </summary>
        /// <param name="decCandidatePPSKey">Candidate study's pps key.</param>
        /// <param name="strErrorMessage">Error message.</param>
        /// <returns>True if candidate has pps otherwise false.</returns>
        private static bool CandidateHasPPS(decimal decCandidatePPSKey, out string strErrorMessage)
        {
            // Only a zero key is rejected. Minus one and MinValue pass this check, while
            // PreOpenVlidation rejects all three for the current study.
            Logging.Logger.Log(125514m, string.Format("CandidateHasPPS started, candidate pps: {0}", decCandidatePPSKey));
            bool bCandidateHasPPS = true;
            strErrorMessage = string.Empty;
            if (decCandidatePPSKey == decimal.Zero)
            {
                strErrorMessage = "Cannot link a study that is not in PPS level";
                bCandidateHasPPS = false;
            }

            Logging.Logger.Log(125514m, string.Format("CandidateHasPPS ended, returned: {0}, error message: {1}", bCandidateHasPPS.ToString(), strErrorMessage));
            return bCandidateHasPPS;
        }

        /// <summary>
        /// Validates if the last study is not linked to the current report.
        /// </summary>
        /// <param name="dtCurrentLinkedReport">Current study's report datatable.</param>
        /// <param name="strErrorMessage">Error message.</param>
        /// <returns>True if last study is linked to the current report otherwise false.</returns>
        private static bool LastStudyRemainedLinkedToCurrent(PPSDetail.LINKED_REPORTDataTable dtCurrentLinkedReport, out string strErrorMessage)
        {
            // CurrentRows covers Added, Unchanged and Modified rows but not Deleted ones. Example:
            // two linked rows, one of them marked Deleted, leave one current row and give false;
            // with both deleted, zero rows give true and the "last study" message.
            Logging.Logger.Log(125514m, "LastStudyRemainedLinkedToCurrent started");
            bool bLastStudyRemainedLinkedToCurrent = false;
            strErrorMessage = string.Empty;
            if (dtCurrentLinkedReport.Select(string.Empty, string.Empty, DataViewRowState.CurrentRows).Length < 1)
            {
                strErrorMessage = "You cannot unlink the last study from this report.";
                bLastStudyRemainedLinkedToCurrent = true;
            }

            Logging.Logger.Log(125514m, string.Format("LastStudyRemainedLinkedToCurrent ended, returned: {0}, error message: {1}", bLastStudyRemainedLinkedToCurrent.ToString(), strErrorMessage));
            return bLastStudyRemainedLinkedToCurrent;
        }

        /// <summary>
        /// Validates if the last study is not linked to the current report.
        /// </summary>
        /// <param name="gcCurrentContext">Current group context selector.</param>
        /// <param name="strErrorMessage">Error message.</param>
        /// <returns>True if last study is linked to the current report otherwise false.</returns>
        private static bool LastStudyRemainedLinkedToCurrent(GroupContextSelector gcCurrentContext, out string strErrorMessage)
        {
            Logging.Logger.Log(125514m, "LastStudyRemainedLinkedToCurrent started");
            bool bLastStudyRemainedLinkedToCurrent = false;
            strErrorMessage = string.Empty;
            // For a group, fewer than two members means the unlink would leave the report without
            // a second study. Example: a count of 1 gives true; a count of 3 gives false.
            if (gcCurrentContext.Count <= 1)
            {
                strErrorMessage = "You cannot unlink the last study from this report.";
                bLastStudyRemainedLinkedToCurrent = true;
            }

            Logging.Logger.Log(125514m, string.Format("LastStudyRemainedLinkedToCurrent ended, returned: {0}, error message: {1}", bLastStudyRemainedLinkedToCurrent.ToString(), strErrorMessage));
            return bLastStudyRemainedLinkedToCurrent;
        }

        /// <summary>
        /// Validate if the candidate has a report.
        /// </summary>
        /// <param name="drCandidateWorklistRow">Candidate's worklist row.</param>        
        /// <param name="strErrorMessage">Error message.</param>
        /// <returns>True if the candidate has a report, otherwise false.</returns>
        private static bool CandidateHasReport(DataRow drCandidateWorklistRow, out string strErrorMessage)
        {
            // The candidate's worklist row must expose REPORT_KEY. A non-empty value after
            // ToString counts as an existing report, while DBNull turns into the empty string and
            // counts as none.
            Logging.Logger.Log(125514m, "CandidateHasReport started");
            bool bCandidateHasReport = false;
            strErrorMessage = string.Empty;
            if (drCandidateWorklistRow.Table.Columns.Contains("REPORT_KEY"))
            {
                if (!string.IsNullOrEmpty(drCandidateWorklistRow["REPORT_KEY"].ToString()))
                {
                    strErrorMessage = "Cannot link a study that already has a report.";
                    bCandidateHasReport = true;
                }
            }
            else
            {
                strErrorMessage = "REPORT_KEY column does not exist in patient history. This column is mandatory";
                return false;
            }

            Logging.Logger.Log(125514m, string.Format("CandidateHasReport ended, returned: {0}, error message: {1}", bCandidateHasReport.ToString(), strErrorMessage));
            return bCandidateHasReport;
        }

        /// <summary>
        /// Checks whether both studies belongs to BlindRead workflow in which case we
        /// cannot link report.
        /// </summary>
        /// <param name="decCurrentSPSCodeKey">Key code of the SPS related to the current study.</param>
        /// <param name="decCandidateSPSCodeKey">Key code of the SPS related to the candidate study.</param>
        /// <param name="strErrorMessage">Error message.</param>
        /// <returns>True if both studies belongs to Blind Read workflow, otherwise false.</returns>
        public static bool StudiesInBlindReadWorkflow(decimal decCurrentSPSCodeKey, decimal decCandidateSPSCodeKey, out string strErrorMessage)
        {
            // Looks up the interpretation options tied to each SPS code. An active option on
            // either study means the pair belongs to a blind read workflow, where linking is off.
            Logging.Logger.Log(125514m, string.Format("StudiesInBlindReadWorkflow started, current sps code key: {0}, candidate sps code key: {1}", decCurrentSPSCodeKey, decCandidateSPSCodeKey));
            bool bStudiesInBlindReadWorkflow = false;
            strErrorMessage = string.Empty;
            // The lookup table is loaded into a new dataset on each call, so the result follows
            // whatever the data store currently holds for INTERP_OPTION_X_SPS_CODE.
            InterpretationOption interpreatationOption = new InterpretationOption();
            RISDataStore.getInstance().loadLookupTable(interpreatationOption);
            // The filter takes the typed column names and the key as text. Example: key 42
            // produces a filter of the form ACTIVE='Y' AND SPS_CODE_KEY=42.
            InterpretationOption.INTERP_OPTION_X_SPS_CODERow[] rowsInterpOption1 =
                (InterpretationOption.INTERP_OPTION_X_SPS_CODERow[])interpreatationOption.INTERP_OPTION_X_SPS_CODE.Select(
                interpreatationOption.INTERP_OPTION_X_SPS_CODE.ACTIVEColumn.ColumnName + "='Y' AND " +
                interpreatationOption.INTERP_OPTION_X_SPS_CODE.SPS_CODE_KEYColumn.ColumnName + "=" + decCurrentSPSCodeKey.ToString());
            // The current study's code is checked first; the candidate's code is queried only when
            // the current one has no active option. Either hit sets the same message.
            if (rowsInterpOption1.Length > 0)
            {
                strErrorMessage = "Linking functionality is disabled for study in Blind Read workflow";
                bStudiesInBlindReadWorkflow = true;
            }
            else
            {
                InterpretationOption.INTERP_OPTION_X_SPS_CODERow[] rowsInterpOption2 =
                    (InterpretationOption.INTERP_OPTION_X_SPS_CODERow[])interpreatationOption.INTERP_OPTION_X_SPS_CODE.Select(
                    interpreatationOption.INTERP_OPTION_X_SPS_CODE.ACTIVEColumn.ColumnName + "='Y' AND " +
                    interpreatationOption.INTERP_OPTION_X_SPS_CODE.SPS_CODE_KEYColumn.ColumnName + "=" + decCandidateSPSCodeKey.ToString());
                if (rowsInterpOption2.Length > 0)
                {
                    strErrorMessage = "Linking functionality is disabled for study in Blind Read workflow";
                    bStudiesInBlindReadWorkflow = true;
                }
            }

            Logging.Logger.Log(125514m, string.Format("StudiesInBlindReadWorkflow ended, returned: {0}, error message: {1}", bStudiesInBlindReadWorkflow.ToString(), strErrorMessage));
            return bStudiesInBlindReadWorkflow;
        }

        /// <summary>
        /// Validate if the candidate was originally linked with the current study.
        /// </summary>
        /// <param name="decCandidateLinkedID">Candidate study's linked id.</param>
        /// <param name="gcCurrentContext">Current group context selector.</param>
        /// <returns>True of candidate was originally linked with current study otherwise false.</returns>
        private static bool CandidateIsOriginalyLinkedToCurrent(decimal decCandidateLinkedID, GroupContextSelector gcCurrentContext)
        {
            // Compares the candidate's linked ID with the group's primary study, not with the
            // group's own LinkedID. A zero on either side gives false. Callers use a true result
            // to let a candidate that already shares the primary's link keep its report or
            // dictation.
            Logging.Logger.Log(125514m, string.Format("CandidateIsOriginalyLinkedToCurrent started, candidate linked id: {0}", decCandidateLinkedID));
            bool bCandidateIsOriginalyLinkedToCurrent = false;
            if (decCandidateLinkedID != decimal.Zero && gcCurrentContext.PrimaryStudy.LinkedID != decimal.Zero)
            {
                if (decCandidateLinkedID == gcCurrentContext.PrimaryStudy.LinkedID)
                {
                    bCandidateIsOriginalyLinkedToCurrent = true;
                }
            }

            Logging.Logger.Log(125514m, string.Format("CandidateIsOriginalyLinkedToCurrent ended, returned: {0}", bCandidateIsOriginalyLinkedToCurrent.ToString()));
            return bCandidateIsOriginalyLinkedToCurrent;
        }

        /// <summary>
        /// Validate if the current study status allow the pacs to link or unlink.
        /// </summary>
        /// <param name="decCurrentStatusKey">The current study status key.</param>
        /// <param name="strErrorMessage">The error message.</param>
        /// <returns>True if pacs allow the current status, otherwise false.</returns>
        private static bool PacsAllowsCurrentStatus(decimal decCurrentStatusKey, out string strErrorMessage)
        {
            bool bIsPacsValid = true;
            strErrorMessage = string.Empty;
            // The status rule applies only to external reporting users; for all other users the
            // method returns true and leaves the message empty.
            if (ReportingModeHelper.ExternalReportingUser())
            {
                // The key is turned into a status name and compared as text against the list
                // below. A status whose name is spelled differently, or in another case, is not
                // matched and passes.
                string currentStatus = StatusHelper.GetStatusName(StatusHelper.GetStatus(decCurrentStatusKey));
                List<string> invalidStatuses = new List<string>
                {
                    "Approved",
                    "Signed 1",
                    "Signed 2",
                    "Signed 3",
                    "Dictated",
                    "Transcribed",
                    "Wet Read",
                    "Reviewed",
                    "Rejected",
                    "Pending",

                };
                if (invalidStatuses.Contains(currentStatus))
                {
                    strErrorMessage = "This report has already been processed, and therefore can not be linked/unlinked.";
                    bIsPacsValid = false;
                }
            }
            return bIsPacsValid;
        }

        /// <summary>
        /// Validate a study status in comparison to predefined valid statuses.
        /// </summary>
        /// <param name="decStatusKey">The status key to validate against valid statuses.</param>
        /// <param name="strErrorMessage">The error message.</param>
        /// <returns>True if the given study status is invalid, otherwise false.</returns>
        private static bool StudyStatusIsInvalidForLink(decimal decStatusKey, out string strErrorMessage)
        {
            // Builds the list of statuses in which linking is allowed, then reports the given key
            // as invalid if it is not among them. True means the check failed.
            bool studyStatusInValid = false;
            bool isValidStatusFound = false;
            strErrorMessage = string.Empty;

            #region load the valid statuses

            Datastore.WebReference.Status statusDataset = new Datastore.WebReference.Status();
            statusDataset = (Datastore.WebReference.Status)RISDataStore.getInstance().getLookupTable(statusDataset.DataSetName);
            // A status row qualifies if either its own STATUS_KEY or its CORE_STATUS is one of the
            // eight configured keys, from Arrived through Signed 3. A custom status that maps to a
            // core status such as Dictated is therefore accepted as well.
            Datastore.WebReference.Status.STATUSRow[] lnkStatusRow = (Datastore.WebReference.Status.STATUSRow[])statusDataset.STATUS.Select(string.Format(
                "{0} in ({1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}) or {9} in ({1}, {2}, {3}, {4}, {5}, {6}, {7}, {8})",
            statusDataset.STATUS.STATUS_KEYColumn.ColumnName,
            ((SystemConfiguration)GUIConfiguration.getInstance()).ArrivedStatusKey,
            ((SystemConfiguration)GUIConfiguration.getInstance()).InProgressStatusKey,
            ((SystemConfiguration)GUIConfiguration.getInstance()).ExamDoneStatusKey,
            ((SystemConfiguration)GUIConfiguration.getInstance()).DictatedStatusKey,
            ((SystemConfiguration)GUIConfiguration.getInstance()).TranscribedStatusKey,
            ((SystemConfiguration)GUIConfiguration.getInstance()).Signed1StatusKey,
            ((SystemConfiguration)GUIConfiguration.getInstance()).Signed2StatusKey,
            ((SystemConfiguration)GUIConfiguration.getInstance()).Signed3StatusKey,
            statusDataset.STATUS.CORE_STATUSColumn.ColumnName));

            #endregion


            // A linear search over the qualifying rows; the first key match stops it.
            foreach (Datastore.WebReference.Status.STATUSRow oRow in lnkStatusRow)
            {
                if (decStatusKey == oRow.STATUS_KEY)
                {
                    isValidStatusFound = true;
                    break;
                }
            }

            // An empty lookup result, or a key missing from it, blocks linking with the status
            // message.
            if (!isValidStatusFound)
            {
                strErrorMessage = "Linking functionality is disabled for studies in this status";
                studyStatusInValid = true;
            }

            return studyStatusInValid;
        }

        /// <summary>
        /// Validate if the study has critical result notification.
        /// </summary>
        /// <param name="aMessageKey">The study's critical result key.</param>
        /// <param name="strErrorMessage">The error message.</param> 
        /// <returns>True if the study has critical result notification, otherwise false.</returns>
        private static bool HasCriticalResultsNotification(decimal aMessageKey, out string strErrorMessage)
        {
            bool hasCritResultsNotifiction = false;
            strErrorMessage = string.Empty;

            // Only a positive message key counts. Zero, negative values and MinValue mean there is
            // no critical result notification.
            if (aMessageKey > decimal.Zero)
            {
                strErrorMessage = "Cannot Link\\Unlink a study that has a critical result notification";
                hasCritResultsNotifiction = true;
            }

            return hasCritResultsNotifiction;
        }

        /// <summary>
        /// Handle the link of studies in the PACS.
        /// </summary>
        /// <param name="currentStudies">The group of current studies,</param>
        /// <param name="studiesToLink">The studies to link.</param>
        /// <param name="linkedID">The linked study id.</param>
        /// <param name="errorText">The error text.</param>
        /// <returns>True if the link in the PACS was successful, otherwise false.</returns>
        private static bool HandleLinkStudyInPacs(RISContext currentStudies, DataSetContainer studiesToLink, out decimal linkedID, out string errorText)
        {
            // Minus one means "no linked ID chosen yet". The ID comes from the current study's
            // first PPS row if one is set there; otherwise it comes from the candidate's first PPS
            // row, and if that is also unset the data store issues a new one.
            linkedID = decimal.MinusOne;
            errorText = string.Empty;
            try
            {
                // The current dataset must hold at least one PPS row; without it the PACS call is
                // skipped and false is returned with an empty error text.
                if (currentStudies.DSC != null && currentStudies.DSC.ppsDetail != null && currentStudies.DSC.ppsDetail.PPS.Count > 0)
                {
                    if (!currentStudies.DSC.ppsDetail.PPS[0].IsLINKED_IDNull())
                    {
                        linkedID = currentStudies.DSC.ppsDetail.PPS[0].LINKED_ID;
                    }
                }
                else
                {
                    Logger.Log(125447m, "currentStudies.ppsDetail == null || currentStudies.ppsDetail.PPS.Count == 0");
                    return false;
                }

                if (linkedID == decimal.MinusOne)
                {
                    // Reached only when the current study had no linked ID. A candidate with no
                    // PPS rows also ends the attempt here.
                    if (studiesToLink.ppsDetail != null && studiesToLink.ppsDetail.PPS.Count > 0)
                    {
                        if (!studiesToLink.ppsDetail.PPS[0].IsLINKED_IDNull())
                        {
                            linkedID = studiesToLink.ppsDetail.PPS[0].LINKED_ID;
                        }
                    }
                    else
                    {
                        Logger.Log(125447m, "studiesToLink.ppsDetail == null || studiesToLink.ppsDetail.PPS.Count == 0");
                        return false;
                    }

                    // Neither side had an ID, so the data store supplies a new shared ID for the
                    // pair.
                    if (linkedID == decimal.MinusOne)
                    {
                        linkedID = RISDataStore.getInstance().getPPSLinkedID();
                    }
                }

                IEnumerable<string> PACSAccessionNumbersToLink = null;
                // Every SPS row of the candidate contributes its PACS_SPS_ID, so a candidate with
                // several procedures is linked on the PACS as one set. With no SPS rows the link
                // is abandoned.
                if (studiesToLink.spsDetail != null && studiesToLink.spsDetail.SPS.Count > 0)
                {
                    PACSAccessionNumbersToLink = (studiesToLink.spsDetail.SPS.Select() as SPSDetail.SPSRow[]).Select(row => row.PACS_SPS_ID);
                }
                else
                {
                    Logger.Log(125447m, "studiesToLink.spsDetail == null || studiesToLink.spsDetail.SPS.Count == 0");
                    return false;
                }

                bool success = false;
                if (PACSAccessionNumbersToLink != null && PACSAccessionNumbersToLink.Count() > 0)
                {
                    // The patient ID and the issuer resolved from IssuerOfPidKey are sent along
                    // with the accession numbers and the chosen linked ID. The helper can fill
                    // errorText through ref when it reports failure.
                    success = RisPacsCommunicationHelper.Instance.LinkStudy(PACSAccessionNumbersToLink, currentStudies.PatientID, RisPacsCommunicationHelper.Instance.GetIssuer(currentStudies.IssuerOfPidKey), linkedID, ref errorText);
                }
                else
                {
                    Logger.Log(125447m, "PACSAccessionNumbersToLink == null || PACSAccessionNumbersToLink.Count() == 0");
                    return false;
                }

                if (!success)
                {
                    Logger.Log(125447m, "Link on the PACS side failed");
                    return false;
                }

                return true;
            }
            catch (Exception exp)
            {
                // Any exception is logged and turned into false. errorText then keeps whatever it
                // held before the throw, which may be empty.
                Logger.Log(125447m, "Exception : " + exp.ToString());
                return false;
            }
        }

        /// <summary>
        /// Hangle the unlink of studies in the PACS.
        /// </summary>
        /// <param name="currentStudies">The group of current studies.</param>
        /// <param name="studyToUnlink">The study to unlink.</param>
        /// <param name="errorText">The error text.</param>
        /// <returns>True if the unlink in the PACS was successful, otherwise false.</returns>
        private static bool HandleUnLinkStudyInPacs(RISContext currentStudies, RISContext studyToUnlink, out string errorText)
        {
            // Unlike the link case, the current study must already carry a LINKED_ID, since the
            // PACS call needs the group to remove the study from. A null ID ends the attempt
            // before the PACS is called.
            decimal linkedID = decimal.MinusOne;
            errorText = string.Empty;
            try
            {
                if (currentStudies.DSC != null && currentStudies.DSC.ppsDetail != null && currentStudies.DSC.ppsDetail.PPS.Count > 0)
                {
                    if (!currentStudies.DSC.ppsDetail.PPS[0].IsLINKED_IDNull())
                    {
                        linkedID = currentStudies.DSC.ppsDetail.PPS[0].LINKED_ID;
                    }
                    else
                    {
                        Logger.Log(125448m, "currentStudies.ppsDetail.PPS[0].LINKED_ID is null");
                        return false;
                    }
                }
                else
                {
                    Logger.Log(125448m, "currentStudies.ppsDetail == null || currentStudies.ppsDetail.PPS.Count == 0");
                    return false;
                }

                IEnumerable<string> PACSAccessionNumbersToUnLink = null;
                if ((currentStudies.DSC != null && currentStudies.DSC.spsDetail != null) && currentStudies.DSC.spsDetail.SPS.Count > 0)
                {
                    // Only the current dataset's SPS rows whose SPS_ID equals the candidate's
                    // SPSID are sent. Rows from other studies in the group stay linked on the
                    // PACS.
                    PACSAccessionNumbersToUnLink = (((currentStudies.DSC.spsDetail.SPS.Select() as SPSDetail.SPSRow[]).Where(row => row.SPS_ID == studyToUnlink.SPSID)).Select(row => row.PACS_SPS_ID));
                }
                else
                {
                    Logger.Log(125448m, "currentStudies.spsDetail == null || currentStudies.spsDetail.SPS.Count == 0");
                    return false;
                }
                // When the current dataset holds no matching SPS row, the candidate's PACS SPS ID
                // is fetched from the data store by its PPS key, and that single value is used
                // instead.
                if (PACSAccessionNumbersToUnLink.Count() == 0)
                {
                    string spsPacsId = RISDataStore.getInstance().getPACSSPSIDByPPSKey(studyToUnlink.PPSKEY);
                    PACSAccessionNumbersToUnLink = new List<string>() { spsPacsId };
                }
                bool success = false;
                if (PACSAccessionNumbersToUnLink != null && PACSAccessionNumbersToUnLink.Count() > 0)
                {
                    // Sends the accession numbers with the group's existing linked ID, so the PACS
                    // knows which group to remove them from.
                    success = RisPacsCommunicationHelper.Instance.UnlinkStudy(PACSAccessionNumbersToUnLink, currentStudies.PatientID, RisPacsCommunicationHelper.Instance.GetIssuer(currentStudies.IssuerOfPidKey), linkedID, ref errorText);
                }
                else
                {
                    Logger.Log(125448m, "PACSAcsessionNumbersToUnLink == null || PACSAcsessionNumbersToUnLink.Count() == 0");
                    return false;
                }

                if (!success)
                {
                    Logger.Log(125448m, "Unlink on the PACS side failed");
                    return false;
                }

                return true;
            }
            catch (Exception exp)
            {
                // Exceptions are logged under a separate log code from the link path and reported
                // as a plain false.
                Logger.Log(125448m, "Exception : " + exp.ToString());
                return false;
            }
        }
        #endregion

        #region Public methods validation

        /// <summary>
        /// Runs all link validations that can be done before opening the Link Screen.
        /// </summary>
        /// <param name="frmActive">Currently Active Form</param>
        /// <param name="rcCurrentContext">Current context.</param>
        /// <param name="strErrorMessage">Error message.</param>
        /// <returns>True for successful validation, and false for now good validation.</returns>
        public static bool PreOpenVlidation(RISForm frmActive, RISContext rcCurrentContext, out string strErrorMessage)
        {
            // Cheap checks on the current study alone, run before the link screen opens. The order
            // is: PPS level, status, blind read form, blind read SPS code, another open tab,
            // critical result, then report addendum and signatures. The first failure returns
            // false with its message.
            Logging.Logger.Log(125514m, "PreOpenVlidation started");
            strErrorMessage = string.Empty;
            // Zero, minus one and MinValue all mean the study has no PPS yet, so it cannot take
            // part in a link.
            if ((rcCurrentContext.PPSKEY == decimal.Zero) || (rcCurrentContext.PPSKEY == decimal.MinusOne) || (rcCurrentContext.PPSKEY == decimal.MinValue))
            {
                strErrorMessage = "Cannot link a study that is not in PPS level";
                Logging.Logger.Log(125514m, "PreOpenVlidation ended, returned false error message: " + strErrorMessage);
                return false;
            }

            // StudyStatusIsInvalidForLink returns true for a disallowed status, hence the positive
            // test.
            if (StudyStatusIsInvalidForLink(rcCurrentContext.StatusKey, out strErrorMessage))
            {
                Logging.Logger.Log(125514m, "PreOpenVlidation ended, returned false error message: " + strErrorMessage);
                return false;
            }

            if (IsBlindReadCAF(frmActive, out strErrorMessage))
            {
                Logging.Logger.Log(125514m, "PreOpenVlidation ended, returned false error message: " + strErrorMessage);
                return false;
            }

            // Runs only when the worklist row has a non-empty SPS_CODE_KEY. Convert.ToDecimal
            // throws if the value cannot be read as a number.
            if (rcCurrentContext.WorklistRow.Table.Columns.Contains("SPS_CODE_KEY") &&
                rcCurrentContext.WorklistRow["SPS_CODE_KEY"].ToString() != String.Empty &&
                StudiesInBlindReadWorkflow(Convert.ToDecimal(rcCurrentContext.WorklistRow["SPS_CODE_KEY"]), Convert.ToDecimal(rcCurrentContext.WorklistRow["SPS_CODE_KEY"]), out strErrorMessage))
            {
                Logging.Logger.Log(125514m, "PreOpenVlidation ended, returned false error message: " + strErrorMessage);
                return false;
            }
            if (CurrentIsOpenInAnotherTab(rcCurrentContext, out strErrorMessage))
            {
                return false;
            }

            if (HasCriticalResultsNotification(rcCurrentContext.CRMessageKey, out strErrorMessage))
            {
                Logging.Logger.Log(125514m, "PreOpenVlidation ended, returned false error message: " + strErrorMessage);
                return false;
            }

            // The addendum and signature checks apply only when the current study already has a
            // report. They read the first REPORT row of the dataset container and do nothing if no
            // rows are loaded.
            if (CurrentHasReport(rcCurrentContext.ReportKey, rcCurrentContext.DSC))
            {
                if (rcCurrentContext.DSC.reportDetail != null && rcCurrentContext.DSC.reportDetail.REPORT.Count > 0)
                {
                    if (ReportHasAddendum(rcCurrentContext.DSC.reportDetail.REPORT[0].ADDENDUM, out strErrorMessage))
                    {
                        Logging.Logger.Log(125514m, "PreOpenVlidation ended, returned false error message: " + strErrorMessage);
                        return false;
                    }

                    // Null signature columns are left at zero, which the sign-level checks treat
                    // as unsigned.
                    decimal decVerified1ByResourceIDKey = decimal.Zero, decVerified2ByResourceIDKey = decimal.Zero, decVerified3ByResourceIDKey = decimal.Zero;
                    if (!rcCurrentContext.DSC.reportDetail.REPORT[0].IsVERIFIED1_BY_RESOURCE_ID_KEYNull())
                    {
                        decVerified1ByResourceIDKey = rcCurrentContext.DSC.reportDetail.REPORT[0].VERIFIED1_BY_RESOURCE_ID_KEY;
                    }
                    if (!rcCurrentContext.DSC.reportDetail.REPORT[0].IsVERIFIED2_BY_RESOURCE_ID_KEYNull())
                    {
                        decVerified2ByResourceIDKey = rcCurrentContext.DSC.reportDetail.REPORT[0].VERIFIED2_BY_RESOURCE_ID_KEY;
                    }
                    if (!rcCurrentContext.DSC.reportDetail.REPORT[0].IsVERIFIED3_BY_RESOURCE_ID_KEYNull())
                    {
                        decVerified3ByResourceIDKey = rcCurrentContext.DSC.reportDetail.REPORT[0].VERIFIED3_BY_RESOURCE_ID_KEY;
                    }

                    // Both the site sign-off level and the link-specific signing limit must pass.
                    // Either one can stop the screen from opening, each with its own message.
                    if (StudyReportInSignLevel(decVerified1ByResourceIDKey, decVerified2ByResourceIDKey,
                            decVerified3ByResourceIDKey, out strErrorMessage))
                    {
                        Logging.Logger.Log(125514m, "PreOpenVlidation ended, returned false error message: " + strErrorMessage);
                        return false;
                    }

                    if (StudyReportInSigningLevelAllowedForLink(decVerified1ByResourceIDKey, decVerified2ByResourceIDKey,
                        decVerified3ByResourceIDKey, out strErrorMessage))
                    {
                        Logging.Logger.Log(125514m, "PreOpenVlidation ended, returned false error message: " + strErrorMessage);
                        return false;
                    }

                }
            }

            Logging.Logger.Log(125514m, "PreOpenVlidation ended successfuly");
            return true;
        }

        /// <summary>
        /// Validates if the candidate is valid for link.
        /// </summary>
        /// <param name="gcsCurrentContext">Current group context selector.</param>
        /// <param name="rcLinkCandidateContext">Candidate study's context.</param>
        /// <param name="bAllowLinkedToCurrent">Is the exam already linked to current</param>
        /// <param name="strErrorMessage">Error message.</param>
        /// <returns>True if candidate is valid for link otherwise false.</returns>
        public static bool IsStudyValidForLink(GroupContextSelector gcsCurrentContext, RISExtendedContext rcLinkCandidateContext, bool bAllowLinkedToCurrent, out string strErrorMessage)
        {
            // Variant for a group of studies already gathered in a GroupContextSelector. The order
            // is: cross order, PACS status, critical results, report and dictation rules for both
            // sides, status pairing, open tab, external reporting, side by side reporting, already
            // linked, PPS, then blind read.
            Logging.Logger.Log(125514m, "IsStudyValidForLink started");
            strErrorMessage = string.Empty;
            RISForm frmActive = RISShellView.getInstance().getActiveTabPage();

            if (!ValidateCrossOrder(gcsCurrentContext.OrderID, rcLinkCandidateContext.OrderID, out strErrorMessage))
            {
                return false;
            }
            // Both exemptions are computed once, up front, and reused by several rules below.
            bool bCandidateHasUnlinkFlag = CandidateHasUnlinkFlag(rcLinkCandidateContext.InclusionFlagsSignature);
            bool bCandidateIsOriginalyLinkedToCurrent = CandidateIsOriginalyLinkedToCurrent(rcLinkCandidateContext.LinkedID, gcsCurrentContext);
            
            if (!PacsAllowsCurrentStatus(gcsCurrentContext.PrimaryStudy.StatusKey, out strErrorMessage))
            {
                return false;
            }

            // A critical result on either side blocks the link; the message is the one from
            // whichever side tripped.
            if (HasCriticalResultsNotification(gcsCurrentContext.CRMessageKey, out strErrorMessage) ||
                HasCriticalResultsNotification(rcLinkCandidateContext.CRMessageKey, out strErrorMessage))
            {
                return false;
            }

            // For an external reporting user these rules run even when the current study has no
            // report or dictation.
            if (CurrentHasReport(gcsCurrentContext.ReportKey, gcsCurrentContext.PrimaryDSC) ||
                CurrentHasDictation(gcsCurrentContext.DictationKey) || ReportingModeHelper.ExternalReportingUser())
            {
                // A candidate with a report or a dictation is refused unless it already shares the
                // primary study's link or carries the unlink flag.
                if (CandidateHasReport(rcLinkCandidateContext.WorklistRow, out strErrorMessage) &&
                    !bCandidateIsOriginalyLinkedToCurrent && !bCandidateHasUnlinkFlag)
                {
                    return false;
                }

                if (CandidateHasDictation(rcLinkCandidateContext.DictationKey, out strErrorMessage) &&
                    !bCandidateIsOriginalyLinkedToCurrent && !bCandidateHasUnlinkFlag)
                {
                    return false;
                }

                // The addendum and signature values come from the group's own properties rather
                // than from REPORT rows.
                if (ReportHasAddendum(gcsCurrentContext.Addendum, out strErrorMessage))
                {
                    return false;
                }

                if (StudyReportInSignLevel(gcsCurrentContext.Verified1ByResourceIDKey, gcsCurrentContext.Verified2ByResourceIDKey, gcsCurrentContext.Verified3ByResourceIDKey, out strErrorMessage))
                {
                    return false;
                }

                if (StudyReportInSigningLevelAllowedForLink(gcsCurrentContext.Verified1ByResourceIDKey,
                    gcsCurrentContext.Verified2ByResourceIDKey, gcsCurrentContext.Verified3ByResourceIDKey, out strErrorMessage))
                {
                    return false;
                }
            }

            // The candidate's report is checked for an addendum and signatures only when its
            // report would block the link. Exempted candidates skip these checks.
            if (CandidateHasReport(rcLinkCandidateContext.WorklistRow, out strErrorMessage) &&
                !bCandidateIsOriginalyLinkedToCurrent && !bCandidateHasUnlinkFlag)
            {
                if (ReportHasAddendum(rcLinkCandidateContext.Addendum, out strErrorMessage))
                {
                    return false;
                }

                if (StudyReportInSignLevel(rcLinkCandidateContext.Verified1ByResourceIDKey,
                    rcLinkCandidateContext.Verified2ByResourceIDKey, rcLinkCandidateContext.Verified3ByResourceIDKey,
                    out strErrorMessage))
                {
                    return false;
                }

                if (StudyReportInSigningLevelAllowedForLink(rcLinkCandidateContext.Verified1ByResourceIDKey, rcLinkCandidateContext.Verified2ByResourceIDKey,
                    rcLinkCandidateContext.Verified3ByResourceIDKey, out strErrorMessage))
                {
                    return false;
                }
            }

            // StatusHelper decides whether this pair of statuses would break the link; if so, the
            // candidate is refused with a fixed message.
            if (StatusHelper.LinkWillBeBrokenForStatuses(gcsCurrentContext.StatusKey, rcLinkCandidateContext.StatusKey))
            {
                strErrorMessage = "Candidate cannot be linked due to it's status";
                return false;
            }

            if (CandidateIsOpenInAnotherTab(rcLinkCandidateContext, out strErrorMessage))
            {
                return false;
            }

            if (ReportingModeHelper.ExternalReportingUser())
            {
                // With an external reporting user, a current study that has a report cannot take a
                // candidate from a different non-zero linked group, and the message is replaced
                // with the Vue Reporting text.
                if (CurrentHasReport(gcsCurrentContext.ReportKey, gcsCurrentContext.PrimaryDSC) && CandidateAlreadyLinkedToAnother(gcsCurrentContext.LinkedID, rcLinkCandidateContext.LinkedID, out strErrorMessage))
                {
                    strErrorMessage = "Link cannot be changed for studies that already have a report, when using Vue Reporting";
                    return false;
                }
            }

            if (ReportingModeHelper.IsSideBySideReportingAvailableForUser())
            {
                // A reporting-system mismatch is tolerated when the candidate is already part of
                // the current group, so such a member can still be handled. In that case the
                // message from the inner check is left in strErrorMessage even though the method
                // goes on.
                if (!ValidateReportingSystems(gcsCurrentContext.PrimaryStudy.WorklistRow, rcLinkCandidateContext.WorklistRow, out strErrorMessage))
                {
                    if (!CandidateAlreadyLinkedToCurrent(rcLinkCandidateContext.PPSKEY, gcsCurrentContext, rcLinkCandidateContext.LinkedID, out strErrorMessage))
                    {
                        return false;
                    }
                }
            }

            // An already-linked candidate is refused unless the caller allows that case or the
            // candidate carries the unlink flag.
            if (CandidateAlreadyLinkedToCurrent(rcLinkCandidateContext.PPSKEY, gcsCurrentContext, rcLinkCandidateContext.LinkedID, out strErrorMessage) &&
                !bAllowLinkedToCurrent && !bCandidateHasUnlinkFlag)
            {
                return false;
            }

            if (!CandidateHasPPS(rcLinkCandidateContext.PPSKEY, out strErrorMessage))
            {
                return false;
            }

            // A zero group SPS code key means there is nothing to test, and the blind read lookup
            // is skipped.
            if (gcsCurrentContext.SPSCodeKey != decimal.Zero &&
                rcLinkCandidateContext.WorklistRow != null &&
                rcLinkCandidateContext.WorklistRow.Table.Columns.Contains("SPS_CODE_KEY") &&
                rcLinkCandidateContext.WorklistRow["SPS_CODE_KEY"].ToString() != String.Empty &&
                StudiesInBlindReadWorkflow(gcsCurrentContext.SPSCodeKey, Convert.ToDecimal(rcLinkCandidateContext.WorklistRow["SPS_CODE_KEY"]), out strErrorMessage))
            {
                return false;
            }

            Logging.Logger.Log(125514m, "IsStudyValidForLink ended successfuly");
            return true;
        }

        /// <summary>
        /// Validates if the candidate is valid for link.
        /// </summary>
        /// <param name="rcCurrentContext">Current context.</param>
        /// <param name="rcLinkCandidateContext">Candidate study's context.</param>
        /// <param name="bAllowLinkedToCurrent">Is the exam already linked to current</param>
        /// <param name="strErrorMessage">Error message.</param>
        /// <returns>True if candidate is valid for link otherwise false.</returns>
        public static bool IsStudyValidForLink(RISContext rcCurrentContext, RISContext rcLinkCandidateContext, bool bAllowLinkedToCurrent, out string strErrorMessage)
        {
            Logging.Logger.Log(125514m, "IsStudyValidForLink started");
            strErrorMessage = string.Empty;
            RISForm frmActive = RISShellView.getInstance().getActiveTabPage();

            // Commit changes to the data rows used for the validation below.
            rcCurrentContext.WorklistRow.BeginEdit();
            // With no column changes between the two calls, these pairs end any edit still pending
            // on the rows, so the checks below read committed values.
            rcCurrentContext.WorklistRow.EndEdit();
            rcLinkCandidateContext.WorklistRow.BeginEdit();
            rcLinkCandidateContext.WorklistRow.EndEdit();



            // This overload checks the PACS status first, then cross order, blind read form and
            // critical results, then the current study's report or dictation. It then checks open
            // tabs, the already-linked state, external reporting, reporting system, self-link,
            // PPS, the candidate's report and dictation, and blind read codes.
            if (!PacsAllowsCurrentStatus(rcCurrentContext.StatusKey, out strErrorMessage))
            {
                return false;
            }

            if (!ValidateCrossOrder(rcCurrentContext.OrderID, rcLinkCandidateContext.OrderID, out strErrorMessage))
            {
                return false;
            }

            // The active tab page, not the MDI child, is the form tested for blind read.
            if (IsBlindReadCAF(frmActive, out strErrorMessage))
            {
                return false;
            }

            if (HasCriticalResultsNotification(rcCurrentContext.CRMessageKey, out strErrorMessage) ||
                HasCriticalResultsNotification(rcLinkCandidateContext.CRMessageKey, out strErrorMessage))
            {
                return false;
            }

            // Computed before the report branch because both already-linked rules below exempt
            // flagged candidates.
            bool bCandidateHasUnlinkFlag = CandidateHasUnlinkFlag(rcLinkCandidateContext.InclusionFlagsSignature);
            if (CurrentHasReport(rcCurrentContext.ReportKey, rcCurrentContext.DSC) ||
                CurrentHasDictation(rcCurrentContext.DictationKey))
            {
                // When the current study has a report or dictation, a candidate from another link
                // group is refused outright; no flag exempts it.
                if (CandidateAlreadyLinkedToAnother(rcCurrentContext.LinkedID, rcLinkCandidateContext.LinkedID, out strErrorMessage))
                {
                    return false;
                }

                if (CandidateAlreadyLinkedToCurrent(rcCurrentContext.LinkedID, rcLinkCandidateContext.LinkedID, out strErrorMessage) &&
                    !bCandidateHasUnlinkFlag && !bAllowLinkedToCurrent)
                {
                    return false;
                }

                // The signature checks read the first REPORT row, with null slots treated as zero,
                // and are skipped when no report rows are loaded.
                if (rcCurrentContext.DSC.reportDetail != null && rcCurrentContext.DSC.reportDetail.REPORT.Rows.Count > 0)
                {
                    if (ReportHasAddendum(rcCurrentContext.DSC.reportDetail.REPORT[0].ADDENDUM, out strErrorMessage))
                    {
                        return false;
                    }

                    decimal decVerified1ByResourceIDKey = decimal.Zero, decVerified2ByResourceIDKey = decimal.Zero,
                        decVerified3ByResourceIDKey = decimal.Zero;
                    if (!rcCurrentContext.DSC.reportDetail.REPORT[0].IsVERIFIED1_BY_RESOURCE_ID_KEYNull())
                    {
                        decVerified1ByResourceIDKey =
                            rcCurrentContext.DSC.reportDetail.REPORT[0].VERIFIED1_BY_RESOURCE_ID_KEY;
                    }
                    if (!rcCurrentContext.DSC.reportDetail.REPORT[0].IsVERIFIED2_BY_RESOURCE_ID_KEYNull())
                    {
                        decVerified2ByResourceIDKey =
                            rcCurrentContext.DSC.reportDetail.REPORT[0].VERIFIED2_BY_RESOURCE_ID_KEY;
                    }
                    if (!rcCurrentContext.DSC.reportDetail.REPORT[0].IsVERIFIED3_BY_RESOURCE_ID_KEYNull())
                    {
                        decVerified3ByResourceIDKey =
                            rcCurrentContext.DSC.reportDetail.REPORT[0].VERIFIED3_BY_RESOURCE_ID_KEY;
                    }

                    if (StudyReportInSignLevel(decVerified1ByResourceIDKey, decVerified2ByResourceIDKey,
                            decVerified3ByResourceIDKey, out strErrorMessage))
                    {
                        return false;
                    }

                    if (StudyReportInSigningLevelAllowedForLink(decVerified1ByResourceIDKey, decVerified2ByResourceIDKey,
                        decVerified3ByResourceIDKey, out strErrorMessage))
                    {
                        return false;
                    }
                }
            }

            if (CandidateIsOpenInAnotherTab(rcLinkCandidateContext, out strErrorMessage))
            {
                return false;
            }

            // Reads the current study's LINKED_REPORT table directly, so DSC and its ppsDetail
            // must be loaded for this overload.
            if (CurrentHasLinkedWithOpenTab(frmActive, rcLinkCandidateContext.PPSKEY,
                    rcCurrentContext.DSC.ppsDetail.LINKED_REPORT, out strErrorMessage))
            {
                return false;
            }

            // This second already-linked test also looks for the candidate's PPS key in
            // LINKED_REPORT, and so catches links made earlier in this session that the linked IDs
            // do not yet show.
            if (CandidateAlreadyLinkedToCurrent(rcLinkCandidateContext.PPSKEY,
                rcCurrentContext.DSC.ppsDetail.LINKED_REPORT, rcCurrentContext.LinkedID, rcLinkCandidateContext.LinkedID, out strErrorMessage) &&
                !bCandidateHasUnlinkFlag && !bAllowLinkedToCurrent)
            {
                return false;
            }

            if (ReportingModeHelper.ExternalReportingUser())
            {
                // External reporting users cannot pull in a candidate that belongs to any other
                // link group, whether or not the current study has a report.
                if (CandidateIsLinked(rcLinkCandidateContext.LinkedID, rcCurrentContext.LinkedID, out strErrorMessage))
                {
                    return false;
                }
            }

            if (ReportingModeHelper.IsSideBySideReportingAvailableForUser())
            {
                // Unlike the group overload, there is no exemption here for a candidate already in
                // the group.
                if (!ValidateReportingSystems(rcCurrentContext.WorklistRow, rcLinkCandidateContext.WorklistRow, out strErrorMessage))
                {
                    return false;
                }
            }

            if (CandidateIsCurrent(rcCurrentContext.PPSKEY, rcLinkCandidateContext.PPSKEY, out strErrorMessage))
            {
                return false;
            }

            if (!CandidateHasPPS(rcLinkCandidateContext.PPSKEY, out strErrorMessage))
            {
                return false;
            }

            // A flagged candidate may bring its report or dictation with it; any other candidate
            // must have neither.
            if (!bCandidateHasUnlinkFlag)
            {
                if (CandidateHasReport(rcLinkCandidateContext.WorklistRow, out strErrorMessage))
                {
                    return false;
                }

                if (CandidateHasDictation(rcLinkCandidateContext.DictationKey, out strErrorMessage))
                {
                    return false;
                }
            }

            // Both rows are null-guarded and need a non-empty SPS_CODE_KEY before the blind read
            // lookup runs with the two codes.
            if (rcCurrentContext.WorklistRow != null && 
                rcCurrentContext.WorklistRow.Table.Columns.Contains("SPS_CODE_KEY") &&
                rcCurrentContext.WorklistRow["SPS_CODE_KEY"].ToString() != String.Empty &&
                rcLinkCandidateContext.WorklistRow != null && 
                rcLinkCandidateContext.WorklistRow.Table.Columns.Contains("SPS_CODE_KEY") && 
                rcLinkCandidateContext.WorklistRow["SPS_CODE_KEY"].ToString() != String.Empty &&
                StudiesInBlindReadWorkflow(
                    Convert.ToDecimal(rcCurrentContext.WorklistRow["SPS_CODE_KEY"]), 
                    Convert.ToDecimal(rcLinkCandidateContext.WorklistRow["SPS_CODE_KEY"]), out strErrorMessage))
            {
                return false;
            }

            Logging.Logger.Log(125514m, "IsStudyValidForLink ended successfuly");
            return true;
        }

        /// <summary>
        /// Validates if the candidate is valid for unlink.
        /// </summary>
        /// <param name="rcCurrentContext">Current context.</param>
        /// <param name="rcLinkCandidateContext">Candidate study's context.</param>
        /// <param name="strErrorMessage">Error message.</param>
        /// <returns>True if candidate is valid for unlink otherwise false.</returns>
        public static bool IsStudyValidForUnlink(RISContext rcCurrentContext, RISContext rcLinkCandidateContext,
            out string strErrorMessage)
        {
            // The unlink order is: PACS status, critical results, current report addendum and
            // signatures against the unlink limit, self, candidate tab, blind read, and last
            // remaining study.
            Logging.Logger.Log(125514m, "IsStudyValidForUnlink started");
            strErrorMessage = string.Empty;
            RISForm frmActive = RISShellView.getInstance().getActiveTabPage();

            // Commit changes to the data rows used for the validation below.
            rcCurrentContext.WorklistRow.BeginEdit();
            rcCurrentContext.WorklistRow.EndEdit();
            rcLinkCandidateContext.WorklistRow.BeginEdit();
            rcLinkCandidateContext.WorklistRow.EndEdit();
         
            if (!PacsAllowsCurrentStatus(rcCurrentContext.StatusKey, out strErrorMessage))
            {
                return false;
            }

            if (HasCriticalResultsNotification(rcCurrentContext.CRMessageKey, out strErrorMessage) ||
                HasCriticalResultsNotification(rcLinkCandidateContext.CRMessageKey, out strErrorMessage))
            {
                return false;
            }

            // The report checks run only when a report exists and its rows are loaded, which
            // guards the REPORT[0] reads below.
            if (CurrentHasReport(rcCurrentContext.ReportKey, rcCurrentContext.DSC) && rcCurrentContext.DSC.reportDetail != null && rcCurrentContext.DSC.reportDetail.REPORT.Count > 0)
            {
                if (ReportHasAddendum(rcCurrentContext.DSC.reportDetail.REPORT[0].ADDENDUM, out strErrorMessage))
                {
                    return false;
                }

                decimal decVerified1ByResourceIDKey = decimal.Zero, decVerified2ByResourceIDKey = decimal.Zero,
                    decVerified3ByResourceIDKey = decimal.Zero;
                if (!rcCurrentContext.DSC.reportDetail.REPORT[0].IsVERIFIED1_BY_RESOURCE_ID_KEYNull())
                {
                    decVerified1ByResourceIDKey =
                        rcCurrentContext.DSC.reportDetail.REPORT[0].VERIFIED1_BY_RESOURCE_ID_KEY;
                }
                if (!rcCurrentContext.DSC.reportDetail.REPORT[0].IsVERIFIED2_BY_RESOURCE_ID_KEYNull())
                {
                    decVerified2ByResourceIDKey =
                        rcCurrentContext.DSC.reportDetail.REPORT[0].VERIFIED2_BY_RESOURCE_ID_KEY;
                }
                if (!rcCurrentContext.DSC.reportDetail.REPORT[0].IsVERIFIED3_BY_RESOURCE_ID_KEYNull())
                {
                    decVerified3ByResourceIDKey =
                        rcCurrentContext.DSC.reportDetail.REPORT[0].VERIFIED3_BY_RESOURCE_ID_KEY;
                }

                if (StudyReportInSignLevel(decVerified1ByResourceIDKey, decVerified2ByResourceIDKey,
                        decVerified3ByResourceIDKey, out strErrorMessage))
                {
                    return false;
                }

                // Uses the unlink signing limit rather than the link one.
                if (StudyReportInSigningLevelAllowedForUnLink(decVerified1ByResourceIDKey, decVerified2ByResourceIDKey,
                    decVerified3ByResourceIDKey, out strErrorMessage))
                {
                    return false;
                }
            }

            if (CandidateIsCurrent(rcCurrentContext.PPSKEY, rcLinkCandidateContext.PPSKEY, out strErrorMessage))
            {
                return false;
            }

            if (CandidateIsOpenInAnotherTab(rcLinkCandidateContext, out strErrorMessage))
            {
                return false;
            }

            if (rcCurrentContext.WorklistRow != null &&
                rcCurrentContext.WorklistRow.Table.Columns.Contains("SPS_CODE_KEY") &&
                rcCurrentContext.WorklistRow["SPS_CODE_KEY"].ToString() != String.Empty &&
                rcLinkCandidateContext.WorklistRow != null &&
                rcLinkCandidateContext.WorklistRow.Table.Columns.Contains("SPS_CODE_KEY") &&
                rcLinkCandidateContext.WorklistRow["SPS_CODE_KEY"].ToString() != String.Empty &&
                StudiesInBlindReadWorkflow(
                    Convert.ToDecimal(rcCurrentContext.WorklistRow["SPS_CODE_KEY"]),
                    Convert.ToDecimal(rcLinkCandidateContext.WorklistRow["SPS_CODE_KEY"]), out strErrorMessage))
            {
                return false;
            }

            // Removing the candidate is refused when LINKED_REPORT has no current rows, unless the
            // candidate carries the unlink flag.
            if (LastStudyRemainedLinkedToCurrent(rcCurrentContext.DSC.ppsDetail.LINKED_REPORT, out strErrorMessage) &&
                !CandidateHasUnlinkFlag(rcLinkCandidateContext.InclusionFlagsSignature))
            {
                return false;
            }

            Logging.Logger.Log(125514m, "IsStudyValidForUnlink ended successfuly");
            return true;
        }

        /// <summary>
        /// Validates if the candidate is valid for unlink.
        /// </summary>
        /// <param name="gcsCurrentContext">Current group context selector.</param>
        /// <param name="rcLinkCandidateContext">Candidate study's context.</param>
        /// <param name="strErrorMessage">Error message.</param>
        /// <returns>True if candidate is valid for unlink otherwise false.</returns>
        public static bool IsStudyValidForUnlink(GroupContextSelector gcsCurrentContext, RISContext rcLinkCandidateContext,
            out string strErrorMessage)
        {
            // Group variant of the unlink checks; the report values come from the selector's
            // properties instead of REPORT rows.
            Logging.Logger.Log(125514m, "IsStudyValidForUnlink started");
            strErrorMessage = string.Empty;
            RISForm frmActive = RISShellView.getInstance().getActiveTabPage();
          
            if (!PacsAllowsCurrentStatus(gcsCurrentContext.PrimaryStudy.StatusKey, out strErrorMessage))
            {
                return false;
            }
            if (HasCriticalResultsNotification(gcsCurrentContext.CRMessageKey, out strErrorMessage) ||
                HasCriticalResultsNotification(rcLinkCandidateContext.CRMessageKey, out strErrorMessage))
            {
                return false;
            }

            if (CurrentHasReport(gcsCurrentContext.ReportKey, gcsCurrentContext.PrimaryDSC))
            {
                if (ReportHasAddendum(gcsCurrentContext.Addendum, out strErrorMessage))
                {
                    return false;
                }

                if (StudyReportInSignLevel(gcsCurrentContext.Verified1ByResourceIDKey,
                    gcsCurrentContext.Verified2ByResourceIDKey, gcsCurrentContext.Verified3ByResourceIDKey,
                    out strErrorMessage))
                {
                    return false;
                }

                if (StudyReportInSigningLevelAllowedForUnLink(gcsCurrentContext.Verified1ByResourceIDKey,
                    gcsCurrentContext.Verified2ByResourceIDKey,
                    gcsCurrentContext.Verified3ByResourceIDKey, out strErrorMessage))
                {
                    return false;
                }
            }

            // The group's PPSKey stands for the current study in the self-unlink test.
            if (CandidateIsCurrent(gcsCurrentContext.PPSKey, rcLinkCandidateContext.PPSKEY, out strErrorMessage))
            {
                return false;
            }

            if (CandidateIsOpenInAnotherTab(rcLinkCandidateContext, out strErrorMessage))
            {
                return false;
            }

            if (gcsCurrentContext.SPSCodeKey != decimal.Zero &&
                rcLinkCandidateContext.WorklistRow != null &&
                rcLinkCandidateContext.WorklistRow.Table.Columns.Contains("SPS_CODE_KEY") &&
                rcLinkCandidateContext.WorklistRow["SPS_CODE_KEY"].ToString() != String.Empty &&
                StudiesInBlindReadWorkflow(gcsCurrentContext.SPSCodeKey,
                    Convert.ToDecimal(rcLinkCandidateContext.WorklistRow["SPS_CODE_KEY"]), out strErrorMessage))
            {
                return false;
            }

            // A group with one member or fewer cannot lose another study.
            if (LastStudyRemainedLinkedToCurrent(gcsCurrentContext, out strErrorMessage))
            {
                return false;
            }

            Logging.Logger.Log(125514m, "IsStudyValidForUnlink ended successfuly");
            return true;
        }

        /// <summary>
        /// Recaculates exam's laterality and findings dates.
        /// </summary>
        /// <param name="aFormContext">Current context</param>
        public static void RecaculateExamLateralityAndFindingsData(RISContext aFormContext)
        {
            // Does nothing when the dataset has no finding detail. Otherwise the first final
            // assessment gets the first laterality MammoHelper derives from the current PPS rows,
            // and each finding is dated from them.
            Logging.Logger.Log(125514m, "RecaculateExamLateralityAndFindingsData started");

            if (aFormContext.DSC.findingDetail != null)
            {
                if (aFormContext.DSC.findingDetail.FINAL_ASSESMENT.Count > 0)
                {
                    MammoHelper mammoHelper = new MammoHelper();
                    aFormContext.DSC.findingDetail.FINAL_ASSESMENT[0].LATERALITY = mammoHelper.GetLaterality(aFormContext.DSC.ppsDetail, true)[0];
                }

                foreach (FindingDetail.FINDINGRow oFindinfRow in aFormContext.DSC.findingDetail.FINDING)
                {
                    // Each finding takes the start time of the most recent PPS row still present.
                    // Example: rows starting at 09:00 and 11:30 set every finding to 11:30. With
                    // findings present but no PPS rows, indexing [0] throws; inside Link and
                    // Unlink that lands in their catch.
                    oFindinfRow.FINDING_DATE = ((PPSDetail.PPSRow[])aFormContext.DSC.ppsDetail.PPS.Select(string.Empty, "START_DATETIME DESC", DataViewRowState.CurrentRows))[0].START_DATETIME;
                }
            }

            Logging.Logger.Log(125514m, "RecaculateExamLateralityAndFindingsData ended");
        }

        /// <summary>
        /// Links a candidate to the current study.
        /// </summary>
        /// <param name="rcCAFContext">Current context.</param>
        /// <param name="rcLinkCandidateContext">Candidate study's context.</param>
        /// <param name="strErrorMessage">Error message.</param>
        /// <returns>True if candidate is linked successfully otherwise false.</returns>
        public static bool Link(RISContext rcCAFContext, RISContext rcLinkCandidateContext, out string strErrorMessage)
        {
            // Steps: radiologist notice, candidate dataset load, PACS link where it applies,
            // dataset merge, LINKED_REPORT row, linked ID and report keys on the first PPS row,
            // recalculation, and UI refresh. A PACS failure returns before any local data is
            // touched.
            Logging.Logger.Log(125514m, "Link started");
            strErrorMessage = string.Empty;

            // The candidate's worklist key is passed first and the current form's key second. The
            // notice therefore names the radiologist of the current study, the one being linked
            // to.
            CheckForAssignedRadiologist(true, rcLinkCandidateContext.SiteWorklistKey, rcCAFContext.SiteWorklistKey);

            // The candidate's full dataset container is fetched from the store by PPS key, and its
            // tables are merged into the current one below.
            DataSetContainer candidateDSC = RISDataStore.getInstance().getReport(rcLinkCandidateContext.PPSKEY);
            #region cyber flow

            // The PACS is called only when an external reporting user works on the external
            // reporting form; all other cases link locally only.
            if (ReportingModeHelper.ExternalReportingUser() && RISShellView.getInstance().ActiveMdiChild is ContextAwareExternalReportingForm)
            {
                decimal linkedID = decimal.MinusOne;
                string linkMessage = string.Empty;

                if (!HandleLinkStudyInPacs(rcCAFContext, candidateDSC, out linkedID, out linkMessage))
                {
                    strErrorMessage = GUIIntercept.ApplyTranslation("Link study failed: ") + linkMessage;
                    return false;
                }

                // The ID chosen for the PACS is written into every PPS row on both sides that has
                // no linked ID, so the merged rows agree with the PACS group. Rows that already
                // hold an ID are left unchanged.
                foreach (PPSDetail.PPSRow ppsRow in rcCAFContext.DSC.ppsDetail.PPS)
                {
                    if (ppsRow.IsLINKED_IDNull())
                    {
                        ppsRow.LINKED_ID = linkedID;
                    }
                }

                foreach (PPSDetail.PPSRow ppsRow in candidateDSC.ppsDetail.PPS)
                {
                    if (ppsRow.IsLINKED_IDNull())
                    {
                        ppsRow.LINKED_ID = linkedID;
                    }
                }
            }
            #endregion
            
            try
            {
                // With preserveChanges true, unsaved edits in the current dataset win over
                // incoming candidate values. A merge failure is logged but does not stop the link.
                rcCAFContext.DSC.ppsDetail.Merge(candidateDSC.ppsDetail, true);
                rcCAFContext.DSC.reportDetail.Merge(candidateDSC.reportDetail, true, MissingSchemaAction.Add);
            }
            catch (Exception exc)
            {
                Logger.Log(125513m, exc);
            }
            
            try
            {
                // A LINKED_REPORT row is added only if none exists for the candidate's PPS key, so
                // linking twice does not create a duplicate row.
                if (rcCAFContext.DSC.ppsDetail.LINKED_REPORT.Select("PPS_KEY = " + rcLinkCandidateContext.PPSKEY).Length == 0)
                {
                    PPSDetail.LINKED_REPORTRow lr = rcCAFContext.DSC.ppsDetail.LINKED_REPORT.NewLINKED_REPORTRow();
                    lr.PPS_KEY = rcLinkCandidateContext.PPSKEY;
                    // Zero keys are left unset, so the new row stores nulls instead of zero
                    // references.
                    if (rcLinkCandidateContext.ReportKey != decimal.Zero)
                    {
                        lr.REPORT_KEY = rcLinkCandidateContext.ReportKey;
                    }
                    if (rcLinkCandidateContext.DictationKey != decimal.Zero)
                    {
                        lr.DICTATION_KEY = rcLinkCandidateContext.DictationKey;
                    }
                    rcCAFContext.DSC.ppsDetail.LINKED_REPORT.AddLINKED_REPORTRow(lr);
                }

                string strPacsErrorMessage = string.Empty;
                // Existing links are marked changed only when the current study and the candidate
                // both carry linked IDs. A non-external user always qualifies; an external user
                // qualifies only when neither side has a report and the PACS status rule passes
                // for both studies.
                if (!rcCAFContext.DSC.ppsDetail.PPS[0].IsLINKED_IDNull() && rcLinkCandidateContext.LinkedID > decimal.Zero &&
                    (!ReportingModeHelper.ExternalReportingUser() || ((rcCAFContext.DSC.reportDetail.REPORT.Count < 1) && rcLinkCandidateContext.ReportKey <= decimal.Zero)
                    && PacsAllowsCurrentStatus(rcCAFContext.StatusKey, out strPacsErrorMessage) && PacsAllowsCurrentStatus(rcLinkCandidateContext.StatusKey, out strPacsErrorMessage)))
                {
                    foreach (PPSDetail.LINKED_REPORTRow row in rcCAFContext.DSC.ppsDetail.LINKED_REPORT)
                    {
                        // SetModified is valid only for Unchanged rows, hence the state test. It
                        // makes the untouched rows count as changed, so they are included in the
                        // next change set.
                        if (row.RowState == DataRowState.Unchanged)
                        {
                            row.SetModified();
                        }
                    }
                }
                // A current study that had no linked ID adopts the candidate's, together with its
                // report and dictation keys when those are non-zero.
                if (rcCAFContext.DSC.ppsDetail.PPS[0].IsLINKED_IDNull() && rcLinkCandidateContext.LinkedID != decimal.Zero)
                {
                    rcCAFContext.DSC.ppsDetail.PPS[0].LINKED_ID = rcLinkCandidateContext.LinkedID;
                    if (rcLinkCandidateContext.ReportKey != decimal.Zero)
                    {
                        rcCAFContext.DSC.ppsDetail.PPS[0].REPORT_KEY = rcLinkCandidateContext.ReportKey;
                    }
                    if (rcLinkCandidateContext.DictationKey != decimal.Zero)
                    {
                        rcCAFContext.DSC.ppsDetail.PPS[0].DICTATION_KEY = rcLinkCandidateContext.DictationKey;
                    }
                }

                RecaculateExamLateralityAndFindingsData(rcCAFContext);

                // On a context aware form the data windows are reloaded, the form and the
                // reporting system are marked unsaved, the candidate's flags are updated, and the
                // reporting aids are rebuilt for the new list of studies.
                if (RISShellView.getInstance().ActiveMdiChild is ContextAwareForm)
                {
                    Logging.Logger.Log(125514m, "Link, Update context aware form with the link");
                    // The active sets of every DWContainer are captured before any reload, so each
                    // one can be refreshed with the same sets it was showing.
                    Dictionary<DWContainer, ICollection> dwSets = new Dictionary<DWContainer, ICollection>();
                    foreach (Control item in ControlHelper.GetControls(RISShellView.getInstance().ActiveMdiChild))
                    {
                        if (item is DWContainer)
                        {
                            dwSets[(DWContainer)item] = ((DWContainer)item).GetActiveSets();
                        }
                    }

                    ((ContextAwareForm)RISShellView.getInstance().ActiveMdiChild).HasChanges = true;

                    if (ReportingDirector.getInstance().ReportingSystem != null)
                    {
                        ReportingDirector.getInstance().ReportingSystem.Saved = false;
                    }

                    // The static suppression flag stops reloads from switching tabs; the finally
                    // block resets it even if a reload throws.
                    DWContainer.SupressDefaultTabActivation = true;
                    try
                    {
                        foreach (DWContainer dw in dwSets.Keys)
                        {
                            dw.LoadData(dwSets[dw]);
                            dw.SetHasChanges(true);
                        }
                    }
                    finally
                    {
                        DWContainer.SupressDefaultTabActivation = false;
                    }

                    // Runs only when the candidate has both flag cells. It ends with the linking
                    // flag added and the unlinking flag removed.
                    if (rcLinkCandidateContext.InclusionFlagsSignature != null &&
                        rcLinkCandidateContext.ExclusionFlagsSignature != null)
                    {
                        FlagCreator.getInstance().AddFlagToContext(rcLinkCandidateContext, ((SystemConfiguration)GUIConfiguration.getInstance()).UnlinkingStudyFlag);
                        FlagCreator.getInstance().AddFlagToContext(rcLinkCandidateContext, ((SystemConfiguration)GUIConfiguration.getInstance()).LinkingStudyFlag);
                        FlagCreator.getInstance().RemoveFlagFromContext(rcLinkCandidateContext, ((SystemConfiguration)GUIConfiguration.getInstance()).UnlinkingStudyFlag);
                    }

                    // The auto text, standard report and decision tree aids are repopulated from
                    // the studies now in the context, so they offer content for the linked study
                    // too.
                    List<decimal> studyList = ReportingHelper.getInstance().GetStudiesList(rcCAFContext);
                    ReportingHelper.getInstance().AutoText.Populate(studyList);
                    ReportingHelper.getInstance().AutoText.LoadNodesCollectionToTree();
                    ReportingHelper.getInstance().StandardReport.Populate(studyList);
                    ReportingHelper.getInstance().StandardReport.LoadNodesCollectionToTree();
                    ReportingHelper.getInstance().DecisionTree.Populate(studyList);
                }
                else if (RISShellView.getInstance().ActiveMdiChild is BaseWorkListForm)
                {
                    // A worklist form is refreshed through the global event instead of being
                    // reloaded in place.
                    GlobalEventHandler.getInstance().FireEvent("DoRefreshWorklist");
                }

            }
            catch (Exception e)
            {
                // Any failure after the merge is logged and reported with a translated generic
                // message. Changes made before the throw are not rolled back.
                strErrorMessage = GUIIntercept.ApplyTranslation("An error has occurred while trying to link the studies.");
                Logger.Log(125513m, e);
                return false;
            }
            Logging.Logger.Log(125514m, "Link ended");
            return true;
        }

        /// <summary>
        /// Unlinks a candidate from the current study.
        /// </summary>
        /// <param name="rcCAFContext">Current context.</param>
        /// <param name="rcLinkCandidateContext">Candidate study's context.</param>
        /// <param name="strErrorMessage">Error message.</param>
        /// <returns>True if candidate is unlinked successfully otherwise false.</returns>
        public static bool Unlink(RISContext rcCAFContext, RISContext rcLinkCandidateContext, out string strErrorMessage)
        {
            // Steps: radiologist notice, PACS unlink where it applies, LINKED_REPORT row deletion,
            // data lock, protocol tables, PPS row removal across tables, recalculation, flags, and
            // UI refresh.
            Logging.Logger.Log(125514m, "Unlink started");
            strErrorMessage = string.Empty;
            // The PPS code keys of the studies that stay in the group, collected as text for a
            // DataTable in filter.
            List<string> ppsksOfExamsInGroup = new List<string>();
            // MinValue means the candidate's PPS row was not found, so the protocol filter later
            // matches no code.
            decimal ppsCodeKeyToRemoveFromProtocol = decimal.MinValue;

            try
            {
                CheckForAssignedRadiologist(false, rcLinkCandidateContext.SiteWorklistKey);
                // A PACS failure returns before any local data changes, so both sides stay linked.
                if (ReportingModeHelper.ExternalReportingUser() && RISShellView.getInstance().ActiveMdiChild is ContextAwareExternalReportingForm)
                {
                    string linkMessage = string.Empty;
                    if (!HandleUnLinkStudyInPacs(rcCAFContext, rcLinkCandidateContext, out linkMessage))
                    {

                        strErrorMessage = GUIIntercept.ApplyTranslation("Unlink study failed: ") + linkMessage;
                        return false;
                    }
                }
                // The candidate must have a LINKED_REPORT row in the current dataset; otherwise
                // nothing is changed and the "not linked" message is returned.
                PPSDetail.LINKED_REPORTRow currentCandidateRow = rcCAFContext.DSC.ppsDetail.LINKED_REPORT.FindByPPS_KEY(rcLinkCandidateContext.PPSKEY);
                if (currentCandidateRow != null)
                {
                    // Runs before the delete so the candidate is still among the current rows. Its
                    // code key is kept apart from the codes of the studies that remain.
                    foreach (PPSDetail.LINKED_REPORTRow row in rcCAFContext.DSC.ppsDetail.LINKED_REPORT.Select(string.Empty, string.Empty, DataViewRowState.CurrentRows))
                    {
                        PPSDetail.PPSRow ppsrow = rcCAFContext.DSC.ppsDetail.PPS.FindByPPS_KEY(row.PPS_KEY);
                        if (ppsrow != null)
                        {
                            if (row.PPS_KEY == rcLinkCandidateContext.PPSKEY)
                            {
                                ppsCodeKeyToRemoveFromProtocol = ppsrow.PPS_CODE_KEY;
                            }
                            else
                            {
                                ppsksOfExamsInGroup.Add(ppsrow.PPS_CODE_KEY.ToString());
                            }
                        }
                    }

                    // Delete marks a loaded row as Deleted, or drops a row added in this session
                    // outright.
                    currentCandidateRow.Delete();

                    if (LinkController.getInstance().LinkManagerIsOpenWithContext(rcCAFContext) &&
                        LinkController.getInstance().LinkForm != null &&
                        LinkController.getInstance().LinkFormMode == LinkController.FormMode.Independent)
                    {
                        // The data lock uses the link form when the link manager is open for this
                        // context in Independent mode; otherwise it uses the active context aware
                        // form. Only the constructor is called, and no reference is kept.
                        new GUILockManager(rcLinkCandidateContext.SiteWorklistKey, (ContextAwareForm)LinkController.getInstance().LinkForm, rcLinkCandidateContext.PPSKEY);
                    }
                    else if (RISShellView.getInstance().ActiveMdiChild is ContextAwareForm)
                    {
                        new GUILockManager(rcLinkCandidateContext.SiteWorklistKey, (ContextAwareForm)RISShellView.getInstance().ActiveMdiChild, rcLinkCandidateContext.PPSKEY);
                    }
                }
                else
                {
                    strErrorMessage = "This study is not linked, you cannot unlink it.";
                    Logging.Logger.Log(125514m, "Unlink failed, error message: " + strErrorMessage);
                    return false;
                }
                // Protocol cleanup runs only on a ContextAwareDiagnose form and only if other
                // studies remain. Example: remaining codes 10 and 11 map to protocols 1 and 2, and
                // the candidate's code 12 maps to 2 and 3. Only protocol 3 is removed, since
                // protocol 2 is still needed.
                if (RISShellView.getInstance().ActiveMdiChild is ContextAwareDiagnose && ppsksOfExamsInGroup.Count > 0)
                {
                    ProtocolTable protTable = new ProtocolTable();
                    protTable = (ProtocolTable)RISDataStore.getInstance().getLookupTable(protTable.DataSetName);
                    string ppsksOfExamsInGroupString = string.Join(",", ppsksOfExamsInGroup.ToArray());
                    // The PPS code keys are matched against the SPS_CODE_KEY column of the
                    // protocol cross table.
                    ProtocolTable.PROTOCOL_TABLE_X_SPS_CODERow[] allProtocolTablesRow = (ProtocolTable.PROTOCOL_TABLE_X_SPS_CODERow[])protTable.PROTOCOL_TABLE_X_SPS_CODE.Select(string.Format("{0} in ({1})", protTable.PROTOCOL_TABLE_X_SPS_CODE.SPS_CODE_KEYColumn.ColumnName, ppsksOfExamsInGroupString));
                    if (allProtocolTablesRow.Length > 0)
                    {
                        string protocolsOfExamsInGroup = string.Join(",", allProtocolTablesRow.Select(x => x.PROTOCOL_TABLE_KEY.ToString()).ToArray());
                        ProtocolTable.PROTOCOL_TABLE_X_SPS_CODERow[] allProtocolTablesToRemoveRow = (ProtocolTable.PROTOCOL_TABLE_X_SPS_CODERow[])protTable.PROTOCOL_TABLE_X_SPS_CODE.Select(string.Format("{0} = {1} and {2} not in ({3})", protTable.PROTOCOL_TABLE_X_SPS_CODE.SPS_CODE_KEYColumn.ColumnName, ppsCodeKeyToRemoveFromProtocol, protTable.PROTOCOL_TABLE_X_SPS_CODE.PROTOCOL_TABLE_KEYColumn.ColumnName, protocolsOfExamsInGroup));
                        ProtocolTable.PROTOCOL_TABLERow protocolTableDeleted = null;
                        foreach (ProtocolTable.PROTOCOL_TABLE_X_SPS_CODERow row in allProtocolTablesToRemoveRow)
                        {
                            protocolTableDeleted = protTable.PROTOCOL_TABLE.FindByPROTOCOL_TABLE_KEY(row.PROTOCOL_TABLE_KEY);
                            // Only protocols whose main table is REPORT have their table dropped
                            // from the current report dataset, by TABLE_NAME.
                            if (protocolTableDeleted.MAIN_TABLE_NAME == "REPORT")
                            {
                                rcCAFContext.DSC.reportDetail.Tables.Remove(protocolTableDeleted.TABLE_NAME);
                            }
                        }
                    }
                }


                // The candidate's rows are removed from PPS_ITEM_EXTRA, then from every other
                // table except PPS and LINKED_REPORT, and from PPS last. LINKED_REPORT is skipped
                // so the Deleted row made above is kept.
                RemovePPS(rcLinkCandidateContext.PPSKEY, rcCAFContext.DSC.ppsDetail.PPS_ITEM_EXTRA);
                foreach (DataTable table in rcCAFContext.DSC.ppsDetail.Tables)
                {
                    if (table is PPSDetail.PPSDataTable || table is PPSDetail.LINKED_REPORTDataTable)
                    {
                        continue;
                    }

                    RemovePPS(rcLinkCandidateContext.PPSKEY, table);
                }

                // The PPS rows go last, after every other table keyed by PPS_KEY has been cleared.
                RemovePPS(rcLinkCandidateContext.PPSKEY, rcCAFContext.DSC.ppsDetail.PPS);


                RecaculateExamLateralityAndFindingsData(rcCAFContext);

                if (RISShellView.getInstance().ActiveMdiChild is ContextAwareForm)
                {
                    Logging.Logger.Log(125514m, "Unlink, update the context aware form with the unlink");
                    // Runs only when the candidate has both flag cells. It removes the linked,
                    // linking and linked-ID-without-report flags and adds the unlinking flag.
                    if (rcLinkCandidateContext.InclusionFlagsSignature != null && rcLinkCandidateContext.ExclusionFlagsSignature != null)
                    {
                        FlagCreator.getInstance().RemoveFlagFromContext(rcLinkCandidateContext, ((SystemConfiguration)GUIConfiguration.getInstance()).LinkedStudyFlag);
                        FlagCreator.getInstance().RemoveFlagFromContext(rcLinkCandidateContext, ((SystemConfiguration)GUIConfiguration.getInstance()).LinkingStudyFlag);
                        FlagCreator.getInstance().RemoveFlagFromContext(rcLinkCandidateContext, ((SystemConfiguration)GUIConfiguration.getInstance()).LinkedIDStudyFlagWithoutReport);
                        FlagCreator.getInstance().AddFlagToContext(rcLinkCandidateContext, ((SystemConfiguration)GUIConfiguration.getInstance()).UnlinkingStudyFlag);
                    }

                    // The same reload as in Link: capture the active sets, mark everything
                    // unsaved, then reload with tab activation suppressed.
                    Dictionary<DWContainer, ICollection> dwSets = new Dictionary<DWContainer, ICollection>();
                    foreach (Control item in ControlHelper.GetControls(RISShellView.getInstance().ActiveMdiChild))
                    {
                        if (item is DWContainer)
                        {
                            dwSets[(DWContainer)item] = ((DWContainer)item).GetActiveSets();
                        }
                    }

                    ((ContextAwareForm)RISShellView.getInstance().ActiveMdiChild).HasChanges = true;

                    if (ReportingDirector.getInstance().ReportingSystem != null)
                    {
                        ReportingDirector.getInstance().ReportingSystem.Saved = false;
                    }

                    DWContainer.SupressDefaultTabActivation = true;
                    try
                    {
                        foreach (DWContainer dw in dwSets.Keys)
                        {
                            dw.LoadData(dwSets[dw]);
                            dw.SetHasChanges(true);
                        }
                    }
                    finally
                    {
                        DWContainer.SupressDefaultTabActivation = false;
                    }

                    List<decimal> studyList = ReportingHelper.getInstance().GetStudiesList(rcCAFContext);
                    ReportingHelper.getInstance().AutoText.Populate(studyList);
                    ReportingHelper.getInstance().AutoText.LoadNodesCollectionToTree();
                    ReportingHelper.getInstance().StandardReport.Populate(studyList);
                    ReportingHelper.getInstance().StandardReport.LoadNodesCollectionToTree();
                    ReportingHelper.getInstance().DecisionTree.Populate(studyList);
                }
                else if (RISShellView.getInstance().ActiveMdiChild is BaseWorkListForm)
                {
                    GlobalEventHandler.getInstance().FireEvent("DoRefreshWorklist");
                }
            }
            catch (Exception e)
            {
                strErrorMessage = "An error has occurred while trying to unlink the studies.";
                Logger.Log(125513m, e);
                return false;
            }
            Logging.Logger.Log(125514m, "Unlink ended successfuly");
            return true;
        }

        /// <summary>
        /// Unlinks the current exam from all its linked group.
        /// </summary>
        /// <param name="rcCAFContext">Current context.</param>
        /// <param name="strErrorMessage">Error message.</param>
        /// <returns>True if candidate is unlinked successfully otherwise false.</returns>
        public static bool UnlinkCurrentFromGroup(RISContext rcCAFContext, out string strErrorMessage)
        {
            // Takes the current study out of its own link group. When only one other study would
            // be left, that link is removed too, and the other members' PPS rows are dropped from
            // the current dataset.
            Logging.Logger.Log(125514m, "Unlink started");
            strErrorMessage = string.Empty;

            
            try
            {
                // The notice names the radiologist assigned to the current study, which is the one
                // leaving the group.
                CheckForAssignedRadiologist(false, rcCAFContext.SiteWorklistKey);

                #region Remove the current ppsKey in the candidates ppsChildren in the LINK_REPORT table

                if (!rcCAFContext.DSC.ppsDetail.LINKED_REPORT.Rows.Contains(rcCAFContext.PPSKEY))
                {
                    PPSDetail.LINKED_REPORTRow lr = rcCAFContext.DSC.ppsDetail.LINKED_REPORT.NewLINKED_REPORTRow();
                    lr.PPS_KEY = rcCAFContext.PPSKEY;
                    lr.REPORT_KEY = rcCAFContext.ReportKey;
                    lr.DICTATION_KEY = rcCAFContext.DictationKey;
                }

                // The current study must appear in its own LINKED_REPORT table; otherwise the "not
                // linked" message is returned.
                PPSDetail.LINKED_REPORTRow currentCandidateRow = rcCAFContext.DSC.ppsDetail.LINKED_REPORT.FindByPPS_KEY(rcCAFContext.PPSKEY);
                if (currentCandidateRow != null)
                {
                    currentCandidateRow.Delete();

                    // Only rows not already marked Deleted are counted.
                    DataRow[] remainingLinkedRows = rcCAFContext.DSC.ppsDetail.LINKED_REPORT.Select(string.Empty, string.Empty, DataViewRowState.CurrentRows);
                    // A link needs two studies. Example: in a group of three, deleting the own row
                    // leaves two current rows and nothing more happens; in a group of two, the one
                    // remaining row is deleted as well.
                    if (remainingLinkedRows.Length == 1)
                        remainingLinkedRows[0].Delete();
                }
                else
                {
                    strErrorMessage = "This study is not linked, you cannot unlink it.";
                    Logging.Logger.Log(125514m, "Unlink failed, error message: " + strErrorMessage);
                    return false;
                }

                // OriginalRows holds the Unchanged, Modified and Deleted rows, so rows deleted
                // just above are included and rows added in this session are not. The PPS key is
                // read through the Original version, since that version is the only one a Deleted
                // row still has.
                foreach (PPSDetail.LINKED_REPORTRow row in (PPSDetail.LINKED_REPORTRow[])rcCAFContext.DSC.ppsDetail.LINKED_REPORT.Select(string.Empty, string.Empty, DataViewRowState.OriginalRows))
                {
                    if (!row["PPS_KEY", DataRowVersion.Original].Equals(rcCAFContext.PPSKEY))
                        RemovePPS(row.PPS_KEY, rcCAFContext.DSC.ppsDetail.PPS_ITEM_EXTRA);
                }

                // Every other table, except PPS and LINKED_REPORT, is cleared of the other
                // members' rows before the PPS table, following the order used in Unlink.
                foreach (DataTable dt in rcCAFContext.DSC.ppsDetail.Tables)
                {
                    if ((dt is PPSDetail.PPSDataTable) || (dt is PPSDetail.LINKED_REPORTDataTable))
                        continue;
                    else
                    {
                        foreach (PPSDetail.LINKED_REPORTRow row in (PPSDetail.LINKED_REPORTRow[])rcCAFContext.DSC.ppsDetail.LINKED_REPORT.Select(string.Empty, string.Empty, DataViewRowState.OriginalRows))
                        {
                            if (!row["PPS_KEY", DataRowVersion.Original].Equals(rcCAFContext.PPSKEY))
                                RemovePPS(row.PPS_KEY, dt);
                        }
                    }
                }

                foreach (PPSDetail.LINKED_REPORTRow row in (PPSDetail.LINKED_REPORTRow[])rcCAFContext.DSC.ppsDetail.LINKED_REPORT.Select(string.Empty, string.Empty, DataViewRowState.OriginalRows))
                {
                    if (!row["PPS_KEY", DataRowVersion.Original].Equals(rcCAFContext.PPSKEY))
                        RemovePPS(row.PPS_KEY, rcCAFContext.DSC.ppsDetail.PPS);
                }

                #endregion

                RecaculateExamLateralityAndFindingsData(rcCAFContext);

                // The UI refresh matches Unlink, except that no flags are changed here.
                if (RISShellView.getInstance().ActiveMdiChild is ContextAwareForm)
                {
                    Logging.Logger.Log(125514m, "Unlink, update the context aware form with the unlink");
                    Dictionary<DWContainer, ICollection> dwSets = new Dictionary<DWContainer, ICollection>();
                    foreach (Control item in ControlHelper.GetControls(RISShellView.getInstance().ActiveMdiChild))
                    {
                        if (item is DWContainer)
                        {
                            dwSets[(DWContainer)item] = ((DWContainer)item).GetActiveSets();
                        }
                    }

                    ((ContextAwareForm)RISShellView.getInstance().ActiveMdiChild).HasChanges = true;

                    if (ReportingDirector.getInstance().ReportingSystem != null)
                    {
                        ReportingDirector.getInstance().ReportingSystem.Saved = false;
                    }

                    DWContainer.SupressDefaultTabActivation = true;
                    try
                    {
                        foreach (DWContainer dw in dwSets.Keys)
                        {
                            dw.LoadData(dwSets[dw]);
                            dw.SetHasChanges(true);
                        }
                    }
                    finally
                    {
                        DWContainer.SupressDefaultTabActivation = false;
                    }

                    List<decimal> studyList = ReportingHelper.getInstance().GetStudiesList(rcCAFContext);
                    ReportingHelper.getInstance().AutoText.Populate(studyList);
                    ReportingHelper.getInstance().AutoText.LoadNodesCollectionToTree();
                    ReportingHelper.getInstance().StandardReport.Populate(studyList);
                    ReportingHelper.getInstance().StandardReport.LoadNodesCollectionToTree();
                    ReportingHelper.getInstance().DecisionTree.Populate(studyList);
                }
                else if (RISShellView.getInstance().ActiveMdiChild is BaseWorkListForm)
                {
                    GlobalEventHandler.getInstance().FireEvent("DoRefreshWorklist");
                }
            }
            catch (Exception e)
            {
                strErrorMessage = "An error has occurred while trying to unlink the studies.";
                Logger.Log(125513m, e);
                return false;
            }
            Logging.Logger.Log(125514m, "Unlink ended successfuly");
            return true;
        }

        /// <summary>
        /// Removes a pps from the pps info collection
        /// </summary>
        /// <param name="ppsKeyToRemove">Pps key to remove from ppsInfo</param>
        /// <param name="dt">Pps info table</param>
        private static void RemovePPS(decimal ppsKeyToRemove, DataTable dt)
        {
            // The filter column name comes from the PPS table's key column, so every table is
            // searched for the same name. Tables without that column are left alone.
            Logging.Logger.Log(125514m, "RemovePPS started");
            string colName = Velneto.LandeTor.Datastore.DSDetails.PPSDetail.PPS.PPS_KEYColumn.ColumnName;


            if (dt.Columns.Contains(colName))
            {
                // Example: key 1234 gives the filter "PPS_KEY = 1234". Select returns a separate
                // array, so rows can be removed from the table inside the loop.
                DataRow[] drs = dt.Select(colName + " = " + ppsKeyToRemove);

                foreach (DataRow drToRemove in drs)
                {
                    // Rows.Remove drops the row instead of marking it Deleted, so the removal is
                    // not recorded as a pending deletion in the table.
                    dt.Rows.Remove(drToRemove);
                }
            }
            Logging.Logger.Log(125514m, "RemovePPS ended");
        }

        /// <summary>
        /// Fetches the assigned radiologist for the given worklist keys and shows a message when
        /// the relevant study has one. When linking, it reports the radiologist of the second key;
        /// when unlinking, of the first. It changes no data.
        /// </summary>
        private static void CheckForAssignedRadiologist(bool linkStudy, decimal dStudyToLinkOrUnlinkSiteWorklistKey, decimal? dOtherStudyToLinkToSiteWorklistKey = null)
        {
            List<decimal> siteWorklistKeys = new List<decimal>();
            siteWorklistKeys.Add(dStudyToLinkOrUnlinkSiteWorklistKey);
            if (dOtherStudyToLinkToSiteWorklistKey.HasValue)
            {
                siteWorklistKeys.Add(dOtherStudyToLinkToSiteWorklistKey.Value);
            }
            // One store call covers both keys; the returned table holds SITE_WORKLIST_KEY and
            // FULL_NAME columns.
            DataTable dt = RISDataStore.getInstance().GetAssignedRadiologistBySiteWorklistKey(siteWorklistKeys.ToArray());
            if (linkStudy)
            {
                // Picks the name of the first row whose key matches the other study.
                // FirstOrDefault yields null when no row matches.
                object radNameOfOtherStudyLinked = dt.Rows.Cast<DataRow>().Where(dr => (decimal)dr["SITE_WORKLIST_KEY"] == dOtherStudyToLinkToSiteWorklistKey.Value).Select(dr => dr["FULL_NAME"]).FirstOrDefault();
                // No message is shown when no row matches or the FULL_NAME column holds DBNull.
                if (radNameOfOtherStudyLinked != null && !(radNameOfOtherStudyLinked == DBNull.Value))
                {
                    string message = string.Format("The study to which you are linking the current study is assigned to {0}.\n The current study will not be assigned automatically."
                        , radNameOfOtherStudyLinked.ToString());
                    r2Common.Controls.MessageBoxCS.Show(message);                                 
                }
            }
            else
            {
                // In the unlink case, the name belongs to the first key, the study being taken out
                // of the group.
                object radNameOfStudyUnlinked = dt.Rows.Cast<DataRow>().Where(dr => (decimal)dr["SITE_WORKLIST_KEY"] == dStudyToLinkOrUnlinkSiteWorklistKey).Select(dr => dr["FULL_NAME"]).FirstOrDefault();
                if (radNameOfStudyUnlinked != null && !(radNameOfStudyUnlinked == DBNull.Value))
                {
                    string message = string.Format("The study you unlinked is assigned to {0}.\n Unlinking the study does not cancel its assignment to the radiologist.", radNameOfStudyUnlinked.ToString());
                    r2Common.Controls.MessageBoxCS.Show(message); 
                }
            }
        }

        #endregion
    }
}
