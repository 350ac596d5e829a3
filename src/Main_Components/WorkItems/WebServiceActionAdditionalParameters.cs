namespace Velneto.LandeTor.UI.Main_Components.WorkItems
{
    /// <summary>
    /// A WebServiceActionButton whose callers fill ExtraSaveArgs before each click (flags such as
    /// the arrive or force-scheduled ones passed after the DataSetContainer).
    /// </summary>
    public class WebServiceActionAdditionalParameters : WebServiceActionButton
    {
        public WebServiceActionAdditionalParameters()
            : base()
        {
        }
    }
}
