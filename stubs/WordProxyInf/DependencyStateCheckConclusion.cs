// Stand-in for the Word proxy's dependency check result: whether the document host the reports need is there.
namespace WordProxyInf
{
    public enum DependencyStateCheckConclusion
    {
        Available,
        NotAvailable
    }
}
