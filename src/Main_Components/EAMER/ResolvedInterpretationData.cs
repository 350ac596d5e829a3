/*
 * Holds a status key, an interpretation type key, a row key and an optional letter key together as
 * one mutable record, each readable and writable through its property.
 */
namespace Velneto.LandeTor.UI.Main_Components.EAMER
{
    public class ResolvedInterpretationData
    {
        private decimal mStatusKey;
        private decimal mInterpretationTypeKey;
        private decimal mInterpretationRowKey;
        /// <summary>
        /// Nullable, unlike the other three keys; null stands for no letter key.
        /// </summary>
        private decimal? mInterpretationLetterKey;
        /// <summary>
        /// Leaves the three decimal keys at zero and the letter key null until the properties are
        /// set.
        /// </summary>
        public ResolvedInterpretationData() { }
        /// <summary>
        /// The letter key is set to null here, so an object built this way reports no letter key.
        /// </summary>
        public ResolvedInterpretationData(decimal statusKey, decimal interpretationTypeKey, decimal interpretationRowKey) 
        {
            mStatusKey = statusKey;
            mInterpretationTypeKey = interpretationTypeKey;
            mInterpretationRowKey = interpretationRowKey;
            mInterpretationLetterKey = null;
        }
        /// <summary>
        /// Stores all four keys; the letter key can't be null through this overload because its
        /// parameter is a plain decimal.
        /// </summary>
        public ResolvedInterpretationData(decimal statusKey, decimal interpretationTypeKey, decimal interpretationRowKey, decimal interpretationLetterKey)
        {
            mStatusKey = statusKey;
            mInterpretationTypeKey = interpretationTypeKey;
            mInterpretationRowKey = interpretationRowKey;
            mInterpretationLetterKey = interpretationLetterKey;
        }
        public decimal StatusKey
        {
            get { return mStatusKey; }
            set { mStatusKey = value; }
        }
        public decimal InterpretationTypeKey
        {
            get { return mInterpretationTypeKey; }
            set { mInterpretationTypeKey = value; }
        }
        public decimal InterpretationRowKey
        {
            get { return mInterpretationRowKey; }
            set { mInterpretationRowKey = value; }
        }
        /// <summary>
        /// Reading Value on a null result throws InvalidOperationException, and null is the state
        /// after the default or three-key constructor unless a value is assigned later.
        /// </summary>
        public decimal? InterpretationLetterKey
        {
            get { return mInterpretationLetterKey; }
            set { mInterpretationLetterKey = value; }
        }
    }
}
