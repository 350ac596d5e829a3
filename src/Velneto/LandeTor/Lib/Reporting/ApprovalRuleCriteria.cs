namespace Velneto.LandeTor.Lib.Reporting
{
    /// <summary>
    /// The kinds of criteria of a report approval rule; an APPROVAL_RULE_CRITERIA row holds the
    /// name in CRITERIA_TYPE and a comma-separated key list in CRITERIA_VALUE. The rule check
    /// knows the first six, the rule overview names the others.
    /// </summary>
    public enum ApprovalRuleCriteria
    {
        SPS_Code,
        Patient_Class,
        Org_Structure,
        Modality_Type,
        Ordering_Organization,
        Custom,
        BodyPart,
        PatientClass,
        Modality,
        OrderingPhysician,
        Organization,
        Ruleset
    }
}
