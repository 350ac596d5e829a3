/*
 * Enumerates three mass scheduling modes; this enum sits outside any namespace.
 */
using Velneto.LandeTor.Datastore.WebReference;

internal enum MassSchedulingMode
{
    Filter,
    Search,
    Book
};
