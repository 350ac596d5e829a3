// Stand-in for CAB's ServiceDependencyAttribute: marks a property that the work item fills with a service
// (or with the work item itself) when the object is added to Items.
using System;

namespace Microsoft.Practices.CompositeUI
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Parameter)]
    public class ServiceDependencyAttribute : Attribute
    {
        public ServiceDependencyAttribute()
        {
            EnsureExists = true;
        }

        public Type Type { get; set; }

        public bool EnsureExists { get; set; }
    }
}
