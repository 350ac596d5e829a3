namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers
{
    /// <summary>
    /// Shows an imported study (its order, steps and performed steps) for the scanning screen to
    /// attach documents to: the generic study viewer under its own identifier.
    /// </summary>
    public class ContextAwareImportStudy : ContextAwareGeneric
    {
        public static readonly string FactoryIdentifier = "ImportStudy";

        public ContextAwareImportStudy()
            : base()
        {
            Name = FactoryIdentifier;
            mLayoutName = FactoryIdentifier;
        }
    }
}
