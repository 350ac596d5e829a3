/*
 * A grid filter condition that matches rows by a 64-bit flag signature, read against the bits
 * stored as text in the Tag of the bitmap in each row's "flags" cell. The signature comes from a
 * constructor argument, from a "flagSignature" entry when deserialized, or from parsing the
 * compare value, with ulong.MaxValue meaning no signature is known. MeetsCriteria handles an
 * unknown signature by reading the compare value as blanks or non-blanks text, and a known one by
 * a bitwise test picked by the comparison operator. ToString turns the signature into a flag name
 * from the FlagCreator collection, which the third constructor shows as the compare value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;

using Infragistics.Shared.Serialization;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;

using Velneto.LandeTor.Logging;
using Velneto.LandeTor.r2Common.ControlIntercept;

namespace Velneto.LandeTor.UI.Flags
{
    [Serializable]
    public class FlagFilterCondition: FilterCondition, ISerializable
    {
        /// <summary>
        /// ulong.MaxValue is the "no signature" marker that the constructors, MeetsCriteria and
        /// ToString all check for.
        /// </summary>
        private ulong mFlagSignature = ulong.MaxValue;

        public FlagFilterCondition(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            mFlagSignature = ulong.MaxValue;
            foreach (SerializationEntry entry in info)
            {
                switch (entry.Name)
                {
                    case "flagSignature":
                        mFlagSignature = ulong.Parse(entry.Value.ToString());
                        break;
                }
            }

            // Data saved without a flagSignature entry falls back to parsing the compare value
            // that the base constructor restored.
            if (mFlagSignature.Equals(ulong.MaxValue))
            {
                // TryParse writes 0 on failure, so the marker has to be put back.
                if (!ulong.TryParse(CompareValue.ToString(), out mFlagSignature))
                    mFlagSignature = ulong.MaxValue;
            }
        }


        /// <summary>
        /// MeetsCriteria treats the Custom operator like Contains, so every bit of the signature
        /// must be set in the row.
        /// </summary>
        public FlagFilterCondition(UltraGridColumn column, ulong signature) : base(column, FilterComparisionOperator.Custom, null)
        {
            CompareValue = signature;
            mFlagSignature = signature;
        }

        public FlagFilterCondition(UltraGridColumn column, FilterComparisionOperator comparisionOperator, object compareValue): base(column, comparisionOperator, compareValue)
        {
            mFlagSignature = ulong.MaxValue;
            // A failed TryParse sets mFlagSignature to 0, so it is put back to MaxValue and a
            // non-numeric compare value leaves the signature unknown.
            if (!ulong.TryParse(compareValue.ToString(), out mFlagSignature))
                mFlagSignature = ulong.MaxValue;
            // With a known signature, CompareValue is swapped for the display name so the filter
            // UI shows the flag's name rather than the number.
            if (mFlagSignature != ulong.MaxValue)
                CompareValue = ToString();
        }

        [SecurityPermission(SecurityAction.Demand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            this.SerializeTag(info);
            Infragistics.Shared.Serialization.Utils.SerializeProperty(info, "ComparisionOperator", this.ComparisionOperator);
            Infragistics.Shared.Serialization.Utils.SerializeProperty(info, "CompareValue", this.CompareValue);
            // This is stored on its own because the third constructor may have replaced
            // CompareValue with a flag name that no longer parses as a number.
            info.AddValue("flagSignature", FlagSignature);
        }

        public ulong FlagSignature => mFlagSignature;

        public override bool MeetsCriteria(UltraGridRow row)
        {
            // A null cell counts as no flags. Otherwise the bitmap's Tag holds the row's flag bits
            // as decimal text.
            ulong thisFlags = 0;
            if (row.Cells["flags"].Value != null)
            {
                thisFlags = ulong.Parse(((System.Drawing.Bitmap)row.Cells["flags"].Value).Tag.ToString());
            }

            ulong result = 0;
            bool returnValue = true;
            ulong flag = 0;

            if (CompareValue != null && FlagSignature.Equals(ulong.MaxValue))
            {
                // With no quote in the text, only "(NonBlanks)" (any bit set) and "(Blanks)" (no
                // bits) are tested. Any other text leaves returnValue true.
                if (CompareValue.ToString().IndexOf("'").Equals(-1))
                {
                    if (CompareValue.ToString().Equals("(NonBlanks)"))
                        returnValue = thisFlags > 0;
                    else if (CompareValue.ToString().Equals("(Blanks)"))
                        returnValue = thisFlags.Equals(0);
                    return returnValue;
                }

                try
                {
                    // This keeps the text from the first quote onward and strips the outer quotes,
                    // so "Equals 'Urgent'" becomes "Urgent". FlagSignature is not changed.
                    CompareValue = CompareValue.ToString().Substring(CompareValue.ToString().IndexOf("'")).TrimStart('\'').TrimEnd('\'');
                }
                catch (Exception ex)
                {
                    Logger.Log(100528, "R2UI - ContextAwareForm: ContextMember - Message:" + ex.Message);
                    Logger.Log(101566, "R2UI - ContextAwareForm: ContextMember - Stack Trace:" + ex.StackTrace);
                }
            }
            if (CompareValue != null && !FlagSignature.Equals(ulong.MaxValue))
            {
                flag = FlagSignature;

                switch (ComparisionOperator)
                {
                    case FilterComparisionOperator.Equals:
                        returnValue = thisFlags.Equals(flag);
                        break;
                    case FilterComparisionOperator.Contains:
                        // With thisFlags 0b1011 and flag 0b0011 the result is 0b0011, which
                        // matches. With flag 0b0100 the result is 0, which does not match.
                        result = thisFlags & flag;
                        returnValue = result.Equals(flag);
                        break;
                    case FilterComparisionOperator.Custom:
                        result = thisFlags & flag;
                        returnValue = result.Equals(flag);
                        break;
                    case FilterComparisionOperator.DoesNotContain:
                        // A zero signature matches rows with any flag set. Otherwise no bit may be
                        // shared: 0b1011 & 0b0100 is 0, so the row matches.
                        if (flag.Equals(0))
                            returnValue = thisFlags > 0;
                        else
                        {
                            result = thisFlags & flag;
                            returnValue = result.Equals(0);
                        }
                        break;
                }
            }
            return returnValue;
        }


        public override string ToString()
        {
            // An unknown signature displays as empty text. A signature missing from the collection
            // displays as the translated "Custom".
            if (FlagSignature == ulong.MaxValue) return string.Empty;
            else if (FlagCreator.getInstance().FLAG_COLLECTION.Flags.ContainsKey(FlagSignature))
            {
                FlagCreator.Flag flag = FlagCreator.getInstance().FLAG_COLLECTION.Flags[FlagSignature];
                return flag.Name;
            }

            return GUIIntercept.ApplyTranslation("Custom");
        }
    }
}
