/*
 * The result of adding studies: success, studies busy, or another error.
 */
using System;
using System.Data;

namespace Velneto.LandeTor.Datastore.WebReference
{
    public enum AddStudiesReply
    {
        Success,
        ErrorStudiesBusy,
        ErrorOther,
    }
}
