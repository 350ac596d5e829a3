namespace Velneto.LandeTor.r2Dashboard.Filters
{
    /// <summary>
    /// The filter on the organizations the studies belong to.
    /// </summary>
    public static class OrganizationStructureFilter
    {
        public const string Identifier = "OrganizationStructureFilter";
    }
}
