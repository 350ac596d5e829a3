/*
 * Gathers the extended worklist rows of a linked group into one context object per row and answers
 * questions about the group as a whole. The constructor turns each row into a context, keeps a
 * separate context for the row whose PPS_KEY matches the primary key, and then builds an aggregate
 * table in which each value type gets one row picked from the group by its own rule. The public
 * value properties read that table and fall back to the primary context when it yields 0 or an
 * empty string. AddContext and RemoveContext change the member list and rebuild the aggregate
 * table whenever they actually add or remove, so the properties follow the current members.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Velneto.LandeTor.r2Common;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;

namespace Velneto.LandeTor.UI.Utils
{
    public class GroupContextSelector
    {
        /// <summary>
        /// The rows handed to the constructor; only the first is used, to find the table whose
        /// columns are checked.
        /// </summary>
        private DataRow[] drGroup;
        /// <summary>
        /// Rebuilt from scratch by InitAggregatedValues after every change to the member list, with
        /// columns VALUE_TYPE, SITE_WORKLIST_KEY, DECIMAL_VALUE and STRING_VALUE; each value type
        /// has at most one row here, and a type with no row makes its property fall back to
        /// rcCurrentContext.
        /// </summary>
        private DataTable dtAggregatedValues;
        private RISExtendedContext rcCurrentContext; //this is the real 'physical'/visible selection of the worklist
        private decimal decPPSKey = 0;
        private decimal decLinkedID = 0;
        private DataSetContainer dscPrimaryStudyDSC;

        /// <summary>
        /// Member contexts in the order the rows were given or added; the aggregation rules that
        /// take "the first" match depend on this order.
        /// </summary>
        private List<RISExtendedContext> lstLinkedGroupContexts = new List<RISExtendedContext>();

        /// <summary>
        /// Expects at least one extended row, and one whose PPS_KEY equals decPrimaryPPSKey,
        /// because rcCurrentContext is only set inside the loop and is used right after it. All
        /// rows are assumed to share one table, since only the first row's table is checked for
        /// columns.
        /// </summary>
        public GroupContextSelector(decimal decPrimaryPPSKey, DataSetContainer dscPrimaryDSC, DataRow worklistRow, params DataRow[] drExtendedWorklistRows)
        {
            this.drGroup = drExtendedWorklistRows;

            this.decPPSKey = decPrimaryPPSKey;
            this.dscPrimaryStudyDSC = dscPrimaryDSC;
            string strError = string.Empty;

            //Check to see if the mandatory columns exist
            if (ColumnsExist(drGroup[0].Table, out strError))
            {
                foreach (DataRow drExtendedWorklistRow in drExtendedWorklistRows)
                {
                    // Each row becomes a new context object, so the list entry and the primary
                    // context built on the next line are separate objects holding the same values;
                    // if several rows match the PPS key, the last one becomes the primary context.
                    lstLinkedGroupContexts.Add(CreateContextFromDataRow(drExtendedWorklistRow));
                    if (this.decPPSKey == Convert.ToDecimal(drExtendedWorklistRow["PPS_KEY"])) //if this is primary study context
                        this.rcCurrentContext = CreateContextFromDataRow(drExtendedWorklistRow);
                }
                // Must run after the loop has filled the list, because every aggregation rule
                // reads lstLinkedGroupContexts.
                InitAggregatedValues();
                // The visible worklist row is attached only to the primary context, not to its
                // copy in the list.
                rcCurrentContext.WorklistRow = worklistRow;
            }
            else
            {
                Logger.Log(125508, "Mandatory column is missing in the extended worklist row. Context could not be created. " + strError);
                // Logging and throwing means a group with a missing mandatory column never gets
                // constructed; the message names only the first missing column found.
                throw new Exception("Mandatory column is missing in the extended worklist row. Context could not be created. " + strError);
            }
        }

        public decimal ReportKey
        {
            get
            {
                // Here and in the value properties below, 0 (or an empty string) from the
                // aggregate table counts as "no group value", so the primary context's own value
                // is returned instead. For example, if the group's first non-zero report/dictation
                // value was a dictation key, no ReportKey row exists and this returns
                // rcCurrentContext.ReportKey.
                decimal decValue = GetDecimalValueByType(ValueType.ReportKey);
                if (decValue == 0)
                    decValue = rcCurrentContext.ReportKey;
                return decValue;
            }
        }

        public decimal DictationKey
        {
            get
            {
                decimal decValue = GetDecimalValueByType(ValueType.DictationKey);
                if (decValue == 0)
                    decValue = rcCurrentContext.DictationKey;
                return decValue;
            }
        }

        public decimal OrderID
        {
            get
            {
                // An OrderID row exists only when some member's order differs from the first
                // member's, so a group that shares one order returns the primary context's
                // OrderID.
                decimal decValue = GetDecimalValueByType(ValueType.OrderID);
                if (decValue == 0)
                    decValue = rcCurrentContext.OrderID;
                return decValue;
            }
        }

        public string Addendum
        {
            get
            {
                string strValue = GetStringValueByType(ValueType.Addendum);
                if (strValue == string.Empty)
                    strValue = rcCurrentContext.Addendum;
                return strValue;
            }
        }

        public decimal Verified1ByResourceIDKey
        {
            get
            {
                // The three Verified properties read rows that always come from the same chosen
                // context, so they describe one verification state; a zero value among them falls
                // back to the primary context's value for that level alone.
                decimal decValue = GetDecimalValueByType(ValueType.Verified1ByResourceIDKey);
                if (decValue == 0)
                    decValue = rcCurrentContext.Verified1ByResourceIDKey;
                return decValue;
            }
        }

        public decimal Verified2ByResourceIDKey
        {
            get
            {
                decimal decValue = GetDecimalValueByType(ValueType.Verified2ByResourceIDKey);
                if (decValue == 0)
                    decValue = rcCurrentContext.Verified2ByResourceIDKey;
                return decValue;
            }
        }

        public decimal Verified3ByResourceIDKey
        {
            get
            {
                decimal decValue = GetDecimalValueByType(ValueType.Verified3ByResourceIDKey);
                if (decValue == 0)
                    decValue = rcCurrentContext.Verified3ByResourceIDKey;
                return decValue;
            }
        }

        public decimal SPSCodeKey
        {
            get
            {
                decimal decValue = GetDecimalValueByType(ValueType.SPSCodeKey);
                if (decValue == 0)
                    decValue = rcCurrentContext.SPSCodeKey;
                return decValue;
            }
        }

        public decimal LinkedID
        {
            get
            {
                decimal decValue = GetDecimalValueByType(ValueType.LinkedID);
                if (decValue == 0)
                    decValue = rcCurrentContext.LinkedID;
                return decValue;
            }
        }

        public decimal StatusKey
        {
            get
            {
                decimal decValue = GetDecimalValueByType(ValueType.StatusKey);
                if (decValue == 0)
                    decValue = rcCurrentContext.StatusKey;
                return decValue;
            }
        }

        public decimal CRMessageKey
        {
            get
            {
                decimal decValue = GetDecimalValueByType(ValueType.CRMessageKey);
                if (decValue == 0)
                    decValue = rcCurrentContext.CRMessageKey;
                return decValue;
            }
        }

        /// <summary>
        /// The primary PPSKey is needed all the way through,
        /// even when the group does not contain this PPSKey
        /// </summary>
        public decimal PPSKey
        {
            get
            {
                // Returns the key given to the constructor, not a value read from the member
                // contexts.
                return decPPSKey;
            }
        }

        public int Count
        {
            get
            {
                return lstLinkedGroupContexts.Count;
            }
        }

        public RISExtendedContext PrimaryStudy
        {
            get
            {
                return rcCurrentContext;
            }
        }

        public DataSetContainer PrimaryDSC
        {
            get
            {
                return dscPrimaryStudyDSC;
            }
        }

        public System.Collections.ObjectModel.ReadOnlyCollection<RISExtendedContext> LinkedGroup
        {
            get
            {
                // AsReadOnly wraps the live list, so a collection obtained earlier shows later
                // adds and removes but cannot itself be changed.
                return this.lstLinkedGroupContexts.AsReadOnly();
            }
        }

        // member functions
        public bool ContainsPPS(decimal decPPSKey)
        {
            Logger.Log(125507, "ContainsPPS started for: " + decPPSKey);
            bool containPPS = false;
            foreach (RISExtendedContext rcItem in lstLinkedGroupContexts)
            {
                if (rcItem.PPSKEY == decPPSKey)
                {
                    containPPS = true;
                    break;
                }
            }
            Logger.Log(125507, string.Format("ContainsPPS ended for: {0} . Returned {1}", decPPSKey, containPPS.ToString()));
            return containPPS;
        }

        /// <summary>
        /// Returns true both when the row is added and when a context with the same
        /// SITE_WORKLIST_KEY is already present, in which case nothing changes. Any exception, such
        /// as a DBNull SITE_WORKLIST_KEY failing Convert.ToDecimal or a missing column read by
        /// CreateContextFromDataRow, is caught and reported through strErrorMessage with a false
        /// result.
        /// </summary>
        public bool AddContext(DataRow drNewExtendedSiteWorklistRow, out string strErrorMessage)
        {
            Logger.Log(125507, "AddContext started");
            bool blnSuccess = true;
            strErrorMessage = string.Empty;
            try
            {
                // SITE_WORKLIST_KEY is read before the column check, so a row without that column
                // fails here and ends up in the catch block.
                if (!ContextExist(Convert.ToDecimal(drNewExtendedSiteWorklistRow["SITE_WORKLIST_KEY"])))
                {
                    if (ColumnsExist(drNewExtendedSiteWorklistRow.Table, out strErrorMessage))
                    {
                        lstLinkedGroupContexts.Add(CreateContextFromDataRow(drNewExtendedSiteWorklistRow));
                        // Rebuilding after the add lets the new member take part in every "first
                        // match" rule; since it is appended at the end, it wins a rule only if no
                        // earlier member qualifies.
                        InitAggregatedValues();
                    }
                    else
                    {
                        blnSuccess = false;
                    }
                }
            }
            catch (Exception ex)
            {
                blnSuccess = false;
                strErrorMessage = ex.Message;
            }
            Logger.Log(125507, "AddContext ended, returned " + blnSuccess.ToString());

            return blnSuccess;
        }

        /// <summary>
        /// Removes the member with the given site worklist key, except the primary context's own
        /// row, which stays in the group; an unknown key leaves the group unchanged. Comparison is
        /// by key because the primary context and its list entry are different objects.
        /// </summary>
        public void RemoveContext(decimal decSiteWorklistKey)
        {
            Logger.Log(125507, "RemoveContext started");

            foreach (RISExtendedContext item in lstLinkedGroupContexts)
            {
                if (item.SiteWorklistKey == decSiteWorklistKey && decSiteWorklistKey != rcCurrentContext.SiteWorklistKey)
                {
                    // Breaking right after Remove keeps the foreach enumerator from advancing over
                    // a changed list, which would throw InvalidOperationException.
                    lstLinkedGroupContexts.Remove(item);
                    InitAggregatedValues();
                    break;
                }
            }
            Logger.Log(125507, "RemoveContext ended");
        }

        // private functions

        private enum ValueType
        {
            OrderID = 1,
            ReportKey,
            DictationKey,
            Addendum,
            Verified1ByResourceIDKey,
            Verified2ByResourceIDKey,
            Verified3ByResourceIDKey,
            SPSCodeKey,
            LinkedID,
            StatusKey,
            CRMessageKey
        }

        /// <summary>
        /// Assumes the member list is not empty, because the OrderID and Verified rules start from
        /// element 0. Each numbered block scans the members independently and adds at most one row
        /// for its value type, except the Verified block, which always adds three.
        /// </summary>
        private void InitAggregatedValues()
        {
            Logger.Log(125507, "InitAggregatedValues started");
            //Create aggregate table...
            dtAggregatedValues = new DataTable();
            dtAggregatedValues.Columns.Add("VALUE_TYPE", typeof(string));
            dtAggregatedValues.Columns.Add("SITE_WORKLIST_KEY", typeof(decimal));
            dtAggregatedValues.Columns.Add("DECIMAL_VALUE", typeof(decimal));
            dtAggregatedValues.Columns.Add("STRING_VALUE", typeof(string));

            //1) StatusKey - take the first one that is not (DragLinkedBehavior == DONT_CHANGE and DraggedBehavior != BREAK_WARN),
            //               or whose DraggedBehavior == BREAK_NO_WARN
            // NOTE: other Status columns not taken in account here, since their behaviors are stored in new style tables, in this method
            //       they're dealt with in the old-style way using the StatusHelper class
            //      columns: STATUS_WAIT, STATUS_UNCLAIMABLE, STATUS_DELETABLE, STATUS_FOR_REVIEW, STATUS_IN_PROGRESS, STATUS_DONE

            foreach (RISExtendedContext item in lstLinkedGroupContexts)
            {
                string dragLinkedBehavior = StatusHelper.GetDragLinkedByStatus(item.StatusKey);
                string dragBehavior = StatusHelper.GetDraggedBehaviorByStatus(item.StatusKey);

                // A member is taken unless its linked behavior is DONT_CHANGE while its dragged
                // behavior is something other than BREAK_WARN or BREAK_NO_WARN. For example,
                // DONT_CHANGE with BREAK_WARN is taken, DONT_CHANGE with BREAK_NO_WARN is taken
                // through the second test, and any other linked behavior is taken at once.
                if ((!((dragLinkedBehavior.Equals("DONT_CHANGE")) && (!dragBehavior.Equals("BREAK_WARN")))) || (dragBehavior.Equals("BREAK_NO_WARN")))
                {
                    DataRow dr = dtAggregatedValues.NewRow();
                    dr["VALUE_TYPE"] = ValueType.StatusKey.ToString();
                    dr["SITE_WORKLIST_KEY"] = item.SiteWorklistKey;
                    dr["DECIMAL_VALUE"] = item.StatusKey;
                    dtAggregatedValues.Rows.Add(dr);
                    break;
                }
            }

            //2) LinkedID - as long as there's a single value, take it...
            foreach (RISExtendedContext item in lstLinkedGroupContexts)
            {
                // Zero means no linked ID here, so the first member with a non-zero one supplies
                // the group value.
                if (item.LinkedID != 0)
                {
                    DataRow dr = dtAggregatedValues.NewRow();
                    dr["VALUE_TYPE"] = ValueType.LinkedID.ToString();
                    dr["SITE_WORKLIST_KEY"] = item.SiteWorklistKey;
                    dr["DECIMAL_VALUE"] = item.LinkedID;
                    dtAggregatedValues.Rows.Add(dr);
                    break;
                }
            }

            //3) CRMessage - as long as there's a single value, take it...
            foreach (RISExtendedContext item in lstLinkedGroupContexts)
            {
                if (item.CRMessageKey != 0)
                {
                    DataRow dr = dtAggregatedValues.NewRow();
                    dr["VALUE_TYPE"] = ValueType.CRMessageKey.ToString();
                    dr["SITE_WORKLIST_KEY"] = item.SiteWorklistKey;
                    dr["DECIMAL_VALUE"] = item.CRMessageKey;
                    dtAggregatedValues.Rows.Add(dr);
                    break;
                }
            }

            //4) OrderID - the first one that differs from the first context's OrderID
            RISExtendedContext objRISExtCtx = lstLinkedGroupContexts[0];
            foreach (RISExtendedContext item in lstLinkedGroupContexts)
            {
                if (item.OrderID != objRISExtCtx.OrderID)
                {
                    DataRow dr = dtAggregatedValues.NewRow();
                    dr["VALUE_TYPE"] = ValueType.OrderID.ToString();
                    dr["SITE_WORKLIST_KEY"] = item.SiteWorklistKey;
                    dr["DECIMAL_VALUE"] = item.OrderID;
                    dtAggregatedValues.Rows.Add(dr);
                    break;
                }
            }

            //5) report/dict key - this is the first one that is not 0 in the linkedgroup (from the top)
            foreach (RISExtendedContext item in lstLinkedGroupContexts)
            {
                // Within one member a report key wins over a dictation key, and the first member
                // with either ends the loop, so at most one of the two rows exists. For example, a
                // first member with report 0 and dictation 5 stores DictationKey 5 and no
                // ReportKey row.
                if (item.ReportKey != 0)
                {
                    DataRow dr = dtAggregatedValues.NewRow();
                    dr["VALUE_TYPE"] = ValueType.ReportKey.ToString();
                    dr["SITE_WORKLIST_KEY"] = item.SiteWorklistKey;
                    dr["DECIMAL_VALUE"] = item.ReportKey;
                    dtAggregatedValues.Rows.Add(dr);
                    break;
                }
                else if (item.DictationKey != 0)
                {
                    DataRow dr = dtAggregatedValues.NewRow();
                    dr["VALUE_TYPE"] = ValueType.DictationKey.ToString();
                    dr["SITE_WORKLIST_KEY"] = item.SiteWorklistKey;
                    dr["DECIMAL_VALUE"] = item.DictationKey;
                    dtAggregatedValues.Rows.Add(dr);
                    break;
                }
            }
            
            //6) Addendum - as long as there's a single "Y", take it
            foreach (RISExtendedContext item in lstLinkedGroupContexts)
            {
                // The match is on exactly "Y"; any other value, including the empty string stored
                // for a null ADDENDUM, adds no row.
                if (item.Addendum == "Y")
                {
                    DataRow dr = dtAggregatedValues.NewRow();
                    dr["VALUE_TYPE"] = ValueType.Addendum.ToString();
                    dr["SITE_WORKLIST_KEY"] = item.SiteWorklistKey;
                    dr["STRING_VALUE"] = item.Addendum;
                    dtAggregatedValues.Rows.Add(dr);
                    break;
                }
            }

            //7) distinguish between the latest Verified1-3ByResourceIDKey
            #region Verified_x_ByResourceIDKey
            int intCurrentMaxVerified = 0;
            // Seeds the choice with the first member, so when no member has any verification key
            // the first member's values, zeros included, are still written out.
            RISExtendedContext verifiedContextUpd = new RISExtendedContext();
            verifiedContextUpd = lstLinkedGroupContexts[0]; //start with the first

            foreach (RISExtendedContext item in lstLinkedGroupContexts)
            {
                // Level is the highest slot set, not a count: a member with only Verified3 set
                // ranks 3.
                int intThisVerified = 0;
                if (item.Verified1ByResourceIDKey != 0)
                    intThisVerified = 1;
                if (item.Verified2ByResourceIDKey != 0)
                    intThisVerified = 2;
                if (item.Verified3ByResourceIDKey != 0)
                    intThisVerified = 3;

                // The strict comparison keeps the earlier member on a tie. For example, A at level
                // 1 then B at level 2 then C at level 2 selects B.
                if (intThisVerified > intCurrentMaxVerified)
                {
                    intCurrentMaxVerified = intThisVerified;
                    verifiedContextUpd = item;
                }
            }

            // All three rows come from the one chosen member so the levels are never mixed from
            // different members.
            DataRow drVerified1 = dtAggregatedValues.NewRow();
            drVerified1["VALUE_TYPE"] = ValueType.Verified1ByResourceIDKey.ToString();
            drVerified1["SITE_WORKLIST_KEY"] = verifiedContextUpd.SiteWorklistKey;
            drVerified1["DECIMAL_VALUE"] = verifiedContextUpd.Verified1ByResourceIDKey;
            dtAggregatedValues.Rows.Add(drVerified1);

            DataRow drVerified2 = dtAggregatedValues.NewRow();
            drVerified2["VALUE_TYPE"] = ValueType.Verified2ByResourceIDKey.ToString();
            drVerified2["SITE_WORKLIST_KEY"] = verifiedContextUpd.SiteWorklistKey;
            drVerified2["DECIMAL_VALUE"] = verifiedContextUpd.Verified2ByResourceIDKey;
            dtAggregatedValues.Rows.Add(drVerified2);

            DataRow drVerified3 = dtAggregatedValues.NewRow();
            drVerified3["VALUE_TYPE"] = ValueType.Verified3ByResourceIDKey.ToString();
            drVerified3["SITE_WORKLIST_KEY"] = verifiedContextUpd.SiteWorklistKey;
            drVerified3["DECIMAL_VALUE"] = verifiedContextUpd.Verified3ByResourceIDKey;
            dtAggregatedValues.Rows.Add(drVerified3);
            #endregion

            //8) SPS_CODE_KEY - the first one that has an active interpretation option
            InterpretationOption dataStore = new InterpretationOption();
            // Loads the lookup table through the shared RISDataStore instance on every rebuild, so
            // each add or remove repeats this load.
            RISDataStore.getInstance().loadLookupTable(dataStore);
            foreach (RISExtendedContext item in lstLinkedGroupContexts)
            {
                // The filter keeps lookup rows whose active column is 'Y' and whose SPS code key
                // equals this member's key, and the first member with any such row supplies
                // SPSCodeKey; the key is written into the expression with decimal ToString.
                InterpretationOption.INTERP_OPTION_X_SPS_CODERow[] dr = (InterpretationOption.INTERP_OPTION_X_SPS_CODERow[])dataStore.INTERP_OPTION_X_SPS_CODE.Select
                    (string.Format("{0} = 'Y' AND {1} = {2}",
                            dataStore.INTERP_OPTION_X_SPS_CODE.ACTIVEColumn.ColumnName,
                            dataStore.INTERP_OPTION_X_SPS_CODE.SPS_CODE_KEYColumn.ColumnName,
                            item.SPSCodeKey.ToString()));
                if (dr.Length != 0)
                {
                    DataRow drAggregate = dtAggregatedValues.NewRow();
                    drAggregate["VALUE_TYPE"] = ValueType.SPSCodeKey.ToString();
                    drAggregate["SITE_WORKLIST_KEY"] = item.SiteWorklistKey;
                    drAggregate["DECIMAL_VALUE"] = item.SPSCodeKey;
                    dtAggregatedValues.Rows.Add(drAggregate);
                    break;
                }
            }

            Logger.Log(125507, "InitAggregatedValues done");
        }

        /// <summary>
        /// Scans the aggregate rows linearly and returns the first one of the requested type with a
        /// non-null decimal, or 0 when there is none; Addendum rows are skipped here because they
        /// only fill STRING_VALUE.
        /// </summary>
        private decimal GetDecimalValueByType(ValueType vtValueType)
        {
            decimal decValue = 0;

            foreach (DataRow dr in dtAggregatedValues.Rows)
                if (dr["VALUE_TYPE"].ToString().Equals(vtValueType.ToString()) && !dr.IsNull("DECIMAL_VALUE"))
                {
                    decValue = Convert.ToDecimal(dr["DECIMAL_VALUE"]);
                    break;
                }
            Logger.Log(125507, string.Format("GetDecimalValueByType ended for: {0} . Returned {1}", vtValueType.ToString(), decValue.ToString()));
            return decValue;
        }

        /// <summary>
        /// Same scan as GetDecimalValueByType but over STRING_VALUE, returning an empty string when
        /// no row matches, which the Addendum property treats as "use the primary context".
        /// </summary>
        private string GetStringValueByType(ValueType vtValueType)
        {
            string strValue = string.Empty;

            foreach (DataRow dr in dtAggregatedValues.Rows)
                if (dr["VALUE_TYPE"].ToString().Equals(vtValueType.ToString()) && !dr.IsNull("STRING_VALUE"))
                {
                    strValue = dr["STRING_VALUE"].ToString();
                    break;
                }
            Logger.Log(125507, string.Format("GetStringValueByType ended for: {0} . Returned {1}", vtValueType.ToString(), strValue));
            return strValue;
        }

        /// <summary>
        /// Builds a new context each call, mapping a null column to 0 or, for VISIT_KEY and
        /// ADDENDUM, to an empty string. It also reads STATUS_KEY, MESSAGE_CR_KEY,
        /// REQUESTED_PROCEDURE_ID, VISIT_KEY and PATIENT_PERSON_KEY, which ColumnsExist does not
        /// check, so a row lacking one of those makes IsNull throw.
        /// </summary>
        private RISExtendedContext CreateContextFromDataRow(DataRow drExtendedSiteWorklistRow)
        {
            RISExtendedContext rcTemp = new RISExtendedContext();

            if (drExtendedSiteWorklistRow.IsNull("SITE_WORKLIST_KEY"))
                rcTemp.SiteWorklistKey = 0;
            else
                rcTemp.SiteWorklistKey = Convert.ToDecimal(drExtendedSiteWorklistRow["SITE_WORKLIST_KEY"]);

            if (drExtendedSiteWorklistRow.IsNull("ORDER_KEY"))
                rcTemp.OrderID = 0;
            else
                rcTemp.OrderID = Convert.ToDecimal(drExtendedSiteWorklistRow["ORDER_KEY"]);

            if (drExtendedSiteWorklistRow.IsNull("PPS_KEY"))
                rcTemp.PPSKEY = 0;
            else
                rcTemp.PPSKEY = Convert.ToDecimal(drExtendedSiteWorklistRow["PPS_KEY"]);

            if (drExtendedSiteWorklistRow.IsNull("MESSAGE_CR_KEY"))
                rcTemp.CRMessageKey = 0;
            else
                rcTemp.CRMessageKey = Convert.ToDecimal(drExtendedSiteWorklistRow["MESSAGE_CR_KEY"]);

            if (drExtendedSiteWorklistRow.IsNull("SPS_CODE_KEY"))
                rcTemp.SPSCodeKey = 0;
            else
                rcTemp.SPSCodeKey = Convert.ToDecimal(drExtendedSiteWorklistRow["SPS_CODE_KEY"]);

            if (drExtendedSiteWorklistRow.IsNull("STATUS_KEY"))
                rcTemp.StatusKey = 0;
            else
                rcTemp.StatusKey = Convert.ToDecimal(drExtendedSiteWorklistRow["STATUS_KEY"]);

            if (drExtendedSiteWorklistRow.IsNull("REQUESTED_PROCEDURE_ID"))
                rcTemp.RequestedProcID = 0;
            else
                rcTemp.RequestedProcID = Convert.ToDecimal(drExtendedSiteWorklistRow["REQUESTED_PROCEDURE_ID"]);

            // VISIT_KEY is kept as a string, unlike the other keys, which become decimals.
            if (drExtendedSiteWorklistRow.IsNull("VISIT_KEY"))
                rcTemp.VisitID = string.Empty;
            else
                rcTemp.VisitID = Convert.ToString(drExtendedSiteWorklistRow["VISIT_KEY"]);

            if (drExtendedSiteWorklistRow.IsNull("PATIENT_PERSON_KEY"))
                rcTemp.PatientPK = 0;
            else
                rcTemp.PatientPK = Convert.ToDecimal(drExtendedSiteWorklistRow["PATIENT_PERSON_KEY"]);

            if (drExtendedSiteWorklistRow.IsNull("LINKED_ID"))
                rcTemp.LinkedID = 0;
            else
                rcTemp.LinkedID = Convert.ToDecimal(drExtendedSiteWorklistRow["LINKED_ID"]);

            if (drExtendedSiteWorklistRow.IsNull("REPORT_KEY"))
                rcTemp.ReportKey = 0;
            else
                rcTemp.ReportKey = Convert.ToDecimal(drExtendedSiteWorklistRow["REPORT_KEY"]); ;

            if (drExtendedSiteWorklistRow.IsNull("ADDENDUM"))
                rcTemp.Addendum = string.Empty;
            else
                rcTemp.Addendum = Convert.ToString(drExtendedSiteWorklistRow["ADDENDUM"]);

            if (drExtendedSiteWorklistRow.IsNull("DICTATION_KEY"))
                rcTemp.DictationKey = 0;
            else
                rcTemp.DictationKey = Convert.ToDecimal(drExtendedSiteWorklistRow["DICTATION_KEY"]);

            if (drExtendedSiteWorklistRow.IsNull("VERIFIED1_BY_RESOURCE_ID_KEY"))
                rcTemp.Verified1ByResourceIDKey = 0;
            else
                rcTemp.Verified1ByResourceIDKey = Convert.ToDecimal(drExtendedSiteWorklistRow["VERIFIED1_BY_RESOURCE_ID_KEY"]);

            if (drExtendedSiteWorklistRow.IsNull("VERIFIED2_BY_RESOURCE_ID_KEY"))
                rcTemp.Verified2ByResourceIDKey = 0;
            else
                rcTemp.Verified2ByResourceIDKey = Convert.ToDecimal(drExtendedSiteWorklistRow["VERIFIED2_BY_RESOURCE_ID_KEY"]);

            if (drExtendedSiteWorklistRow.IsNull("VERIFIED3_BY_RESOURCE_ID_KEY"))
                rcTemp.Verified3ByResourceIDKey = 0;
            else
                rcTemp.Verified3ByResourceIDKey = Convert.ToDecimal(drExtendedSiteWorklistRow["VERIFIED3_BY_RESOURCE_ID_KEY"]);

            return rcTemp;
        }

        /// <summary>
        /// Checks the columns in a fixed order and stops at the first one missing, so strError
        /// names only that column; the table, not each row, is checked.
        /// </summary>
        private bool ColumnsExist(DataTable dtTable, out string strError)
        {
            Logger.Log(125507, "ColumnsExist started");
            strError = string.Empty;
            if (!dtTable.Columns.Contains("SITE_WORKLIST_KEY"))
            {
                strError = "The column SITE_WORKLIST_KEY must exist in the extended site worklist rows";
                return false;
            }
            if (!dtTable.Columns.Contains("ORDER_KEY"))
            {
                strError = "The column ORDER_KEY must exist in the extended site worklist rows";
                return false;
            }
            if (!dtTable.Columns.Contains("REPORT_KEY"))
            {
                strError = "The column REPORT_KEY must exist in the extended site worklist rows";
                return false;
            }
            if (!dtTable.Columns.Contains("ADDENDUM"))
            {
                strError = "The column ADDENDUM must exist in the extended site worklist rows";
                return false;
            }
            if (!dtTable.Columns.Contains("DICTATION_KEY"))
            {
                strError = "The column DICTATION_KEY must exist in the extended site worklist rows";
                return false;
            }
            if (!dtTable.Columns.Contains("PPS_KEY"))
            {
                strError = "The column PPS_KEY must exist in the extended site worklist rows";
                return false;
            }
            if (!dtTable.Columns.Contains("SPS_CODE_KEY"))
            {
                strError = "The column SPS_CODE_KEY must exist in the extended site worklist rows";
                return false;
            }
            if (!dtTable.Columns.Contains("LINKED_ID"))
            {
                strError = "The column LINKED_ID must exist in the extended site worklist rows";
                return false;
            }
            if (!dtTable.Columns.Contains("VERIFIED1_BY_RESOURCE_ID_KEY"))
            {
                strError = "The column VERIFIED1_BY_RESOURCE_ID_KEY must exist in the extended site worklist rows";
                return false;
            }
            if (!dtTable.Columns.Contains("VERIFIED2_BY_RESOURCE_ID_KEY"))
            {
                strError = "The column VERIFIED2_BY_RESOURCE_ID_KEY must exist in the extended site worklist rows";
                return false;
            }
            if (!dtTable.Columns.Contains("VERIFIED3_BY_RESOURCE_ID_KEY"))
            {
                strError = "The column VERIFIED3_BY_RESOURCE_ID_KEY must exist in the extended site worklist rows";
                return false;
            }
            Logger.Log(125507, "ColumnsExist ended with no errors");
            return true;
        }

        /// <summary>
        /// Matches members on SITE_WORKLIST_KEY only; AddContext uses it so the same worklist row
        /// is never added twice.
        /// </summary>
        private bool ContextExist(decimal decSiteWorklistKey)
        {
            bool contextExist = false;

            foreach (RISExtendedContext item in lstLinkedGroupContexts)
            {
                if (item.SiteWorklistKey == decSiteWorklistKey)
                {
                    contextExist = true;
                    break;
                }
            }
            return contextExist;
        }
    }
}
