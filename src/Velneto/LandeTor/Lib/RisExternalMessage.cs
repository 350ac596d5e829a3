using System;
using System.Reflection;
using System.Runtime.Serialization;

namespace Velneto.LandeTor.Lib
{
    /// <summary>
    /// A call between the RIS and the image viewer: the method to run and its arguments; the
    /// arguments marked by the modifier are out arguments, whose values come back in MethodArgs.
    /// </summary>
    [DataContract]
    [KnownType(typeof(object[]))]
    public class RisExternalMessage
    {
        public RisExternalMessage(string aMethodName, object[] aMethodArgs)
        {
            MethodName = aMethodName;
            MethodArgs = aMethodArgs ?? new object[0];
            OutArguments = new bool[MethodArgs.Length];
        }

        public RisExternalMessage(string aMethodName, object[] aMethodArgs, ParameterModifier aOutArguments)
            : this(aMethodName, aMethodArgs)
        {
            for (int i = 0; i < OutArguments.Length; i++)
            {
                OutArguments[i] = aOutArguments[i];
            }
        }

        [DataMember]
        public string MethodName { get; set; }

        [DataMember]
        public object[] MethodArgs { get; set; }

        /// <summary>
        /// Which arguments the called side fills in.
        /// </summary>
        [DataMember]
        public bool[] OutArguments { get; set; }

        public override string ToString()
        {
            return MethodName + "(" + string.Join(", ", Array.ConvertAll(MethodArgs, a => Convert.ToString(a))) + ")";
        }
    }
}
