using Velneto.LandeTor.Datastore.WebReference;

namespace Velneto.LandeTor.DocumentDistribution
{
    /// <summary>
    /// Makes the letters of a critical result notification; its Validate gives the key of the
    /// study's order, which the letters are filed under.
    /// </summary>
    public class CRNLetterDistributer : LetterDistributer
    {
        public override decimal Validate(decimal? aDocumentTypeKey, DataSetContainer aDSC, ref string aMessage, ref ResultType aResult)
        {
            if (aDSC == null || aDSC.orderDetail == null || aDSC.orderDetail.ORDERS.Count == 0)
            {
                aMessage = "The notification has no order.";
                aResult = ResultType.FAIL;
                return -1;
            }
            aResult = ResultType.Successful;
            return aDSC.orderDetail.ORDERS[0].ORDER_KEY;
        }

        public override System.Collections.Generic.List<decimal> Resolve(decimal aDocumentTypeKey, DataSetContainer aDSC, ref string aMessage, ref ResultType aResult)
        {
            System.Collections.Generic.List<decimal> wKeys = base.Resolve(aDocumentTypeKey, aDSC, ref aMessage, ref aResult);
            if (aResult != ResultType.Successful)
            {
                aResult = ResultType.FAIL;
            }
            return wKeys;
        }
    }
}
