/*
 * Says how a search condition compares a field with its values.
 */
using System;
using System.Data;

namespace Velneto.LandeTor.Datastore.WebReference
{
    public enum ReportSearchFilterTypes
    {
        None,
        FreeText,
        Equals,
        Range,
        List,
    }
}
