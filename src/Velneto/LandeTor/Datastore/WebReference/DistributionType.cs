namespace Velneto.LandeTor.Datastore.WebReference
{
    /// <summary>
    /// Where a diagnostic report goes when it is printed: a printer of this workstation, or the
    /// server (its printers, e-mail and fax). The single distribution form names the two Local and
    /// Server, the distribution controllers ToLocalPrinter and ToServer. Printer is what the form
    /// reports for e-mail and fax, which always go through the server.
    /// </summary>
    public enum DistributionType
    {
        ToLocalPrinter,
        ToServer,
        Printer,
        Local = ToLocalPrinter,
        Server = ToServer
    }
}
