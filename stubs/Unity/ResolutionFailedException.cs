// Stand-in for Unity's ResolutionFailedException: a type could not be built.
using System;

namespace Microsoft.Practices.Unity
{
    public class ResolutionFailedException : Exception
    {
        public ResolutionFailedException(Type typeRequested, string nameRequested, string message, Exception innerException = null)
            : base(string.Format("Resolution of {0} (name: {1}) failed: {2}", typeRequested, nameRequested ?? "(none)", message), innerException)
        {
            TypeRequested = typeRequested;
            NameRequested = nameRequested;
        }

        public Type TypeRequested { get; private set; }

        public string NameRequested { get; private set; }
    }
}
