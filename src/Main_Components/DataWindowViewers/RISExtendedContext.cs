namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers
{
    /// <summary>
    /// A context that also carries the study's procedure code, used where linked studies are
    /// compared with each other.
    /// </summary>
    public class RISExtendedContext : RISContext
    {
        public decimal SPSCodeKey { get; set; }
    }
}
