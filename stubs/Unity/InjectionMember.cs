// Stand-in for Unity's InjectionMember: something that tells the container how to build a registration.
namespace Microsoft.Practices.Unity
{
    public abstract class InjectionMember
    {
    }
}
