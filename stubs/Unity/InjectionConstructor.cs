// Stand-in for Unity's InjectionConstructor: picks the constructor to call. Each parameter is a Type (resolved
// from the container) or a value passed as it is.
namespace Microsoft.Practices.Unity
{
    public class InjectionConstructor : InjectionMember
    {
        public InjectionConstructor(params object[] parameterValues)
        {
            ParameterValues = parameterValues ?? new object[0];
        }

        public object[] ParameterValues { get; private set; }
    }
}
