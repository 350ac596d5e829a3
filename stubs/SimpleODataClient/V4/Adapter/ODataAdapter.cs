// Stand-in for Simple.OData.Client's OData v4 adapter: names the protocol version the client speaks.
namespace Simple.OData.Client.V4.Adapter
{
    public class ODataAdapter
    {
        public string ProtocolVersion
        {
            get { return "4.0"; }
        }
    }
}
