using System;

namespace Velneto.LandeTor.DataWindow.DataWindowBase.Providers
{
    /// <summary>
    /// A parameter a strategy needs: the layout must map that name to a field whose control is
    /// of the given type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequiredParameterAttribute : Attribute
    {
        public RequiredParameterAttribute(string aName, Type aControlType)
        {
            Name = aName;
            ControlType = aControlType;
        }

        public string Name { get; private set; }

        public Type ControlType { get; private set; }
    }
}
