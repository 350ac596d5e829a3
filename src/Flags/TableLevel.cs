/*
 * Enumerates five table levels plus None, which is the zero default value.
 */
using System;

namespace Velneto.LandeTor.UI.Flags
{
    public enum TableLevel
    {
        None,
        Person,
        Order,
        Requested,
        SPS,
        PPS
    }
}
