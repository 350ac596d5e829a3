/*
 * Maps case-insensitive string identifiers to concrete classes derived from a base type and
 * creates instances of them. A lookup first checks the types registered through the static
 * addType, for the factory's own class and then each of its parent classes up to BaseFactory. Only
 * then does it fall back to a table built once per factory instance by scanning every loaded
 * assembly. Registrations are shared by all factories and guarded by a lock on their dictionary.
 * The scanned table is built lazily under a lock on the factory, on the first lookup the
 * registrations cannot answer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Velneto.LandeTor.Lib
{
    /// <summary>
    /// Makes objects of a base type by a string identifier. The identifiers are found among the
    /// loaded assemblies' concrete subclasses of the base type: a public static FactoryIdentifier
    /// string names a class, and every class is also known by its name; an IFactorable class
    /// without a FactoryIdentifier names itself through getFactoryIdentifier(). addType registers
    /// a class for an identifier of one factory, ahead of what is found.
    /// </summary>
    public abstract class BaseFactory
    {
        /// <summary>
        /// Keyed by the factory class given to addType. Inner dictionaries ignore case, and a
        /// second addType for the same identifier replaces the first.
        /// </summary>
        private static readonly Dictionary<Type, Dictionary<string, Type>> mAddedTypes = new Dictionary<Type, Dictionary<string, Type>>();

        private readonly Type mBaseType;
        private Dictionary<string, Type> mFoundTypes;

        protected BaseFactory(Type aBaseType)
        {
            mBaseType = aBaseType;
        }

        public static void addType(Type aFactoryType, string aIdentifier, Type aType)
        {
            lock (mAddedTypes)
            {
                Dictionary<string, Type> wTypes;
                if (!mAddedTypes.TryGetValue(aFactoryType, out wTypes))
                {
                    wTypes = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
                    mAddedTypes[aFactoryType] = wTypes;
                }
                wTypes[aIdentifier] = aType;
            }
        }

        public object getObject(string aIdentifier)
        {
            return getObject(aIdentifier, null);
        }

        public object getObject(string aIdentifier, params object[] aArgs)
        {
            Type wType = getType(aIdentifier);
            if (wType == null)
            {
                // Reached for an unknown or null identifier.
                throw new ArgumentException(string.Format("{0} knows no {1} named '{2}'", GetType().Name, mBaseType.Name, aIdentifier));
            }
            // Null or empty arguments select the parameterless constructor. Non-public
            // constructors are allowed, and Activator picks the one matching the argument types.
            return Activator.CreateInstance(wType, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null,
                aArgs == null || aArgs.Length == 0 ? null : aArgs, null);
        }

        /// <summary>
        /// The class registered or found for the identifier, or null.
        /// </summary>
        public Type getType(string aIdentifier)
        {
            if (aIdentifier == null)
            {
                return null;
            }
            // Only surrounding whitespace is removed; case is handled by the dictionaries.
            aIdentifier = aIdentifier.Trim();
            lock (mAddedTypes)
            {
                // Walking from the concrete factory class upward lets a registration on a parent
                // factory serve its subclasses, while one on the nearer class wins. A hit here
                // skips the assembly scan entirely.
                for (Type t = GetType(); t != null && t != typeof(BaseFactory); t = t.BaseType)
                {
                    Dictionary<string, Type> wAdded;
                    Type wType;
                    if (mAddedTypes.TryGetValue(t, out wAdded) && wAdded.TryGetValue(aIdentifier, out wType))
                    {
                        return wType;
                    }
                }
            }
            Type wFound;
            return FoundTypes.TryGetValue(aIdentifier, out wFound) ? wFound : null;
        }

        private Dictionary<string, Type> FoundTypes
        {
            get
            {
                lock (this)
                {
                    if (mFoundTypes == null)
                    {
                        mFoundTypes = FindTypes();
                    }
                    return mFoundTypes;
                }
            }
        }

        private Dictionary<string, Type> FindTypes()
        {
            Dictionary<string, Type> wNamed = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
            Dictionary<string, Type> wIdentified = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
            // Sorting by full name makes the outcome repeatable. When two classes share a name or
            // an identifier, the one whose full name sorts first wins: A.Foo and B.Foo both give
            // "Foo", which maps to A.Foo.
            foreach (Type wType in AppDomain.CurrentDomain.GetAssemblies().SelectMany(LoadableTypes).OrderBy(t => t.FullName))
            {
                // Only concrete, non-open-generic classes assignable to the base type are
                // candidates.
                if (!wType.IsClass || wType.IsAbstract || wType.ContainsGenericParameters || !mBaseType.IsAssignableFrom(wType))
                {
                    continue;
                }
                if (!wNamed.ContainsKey(wType.Name))
                {
                    wNamed[wType.Name] = wType;
                }
                // A static FactoryIdentifier takes precedence. An IFactorable instance is asked
                // only when the class declares none.
                string wIdentifier = StaticIdentifier(wType);
                if (wIdentifier == null && typeof(IFactorable).IsAssignableFrom(wType))
                {
                    wIdentifier = InstanceIdentifier(wType);
                }
                if (!string.IsNullOrEmpty(wIdentifier) && !wIdentified.ContainsKey(wIdentifier))
                {
                    wIdentified[wIdentifier] = wType;
                }
            }
            // Identifiers are written over the name table last, so an identifier beats a class
            // that merely has that name. If B.Bar declares FactoryIdentifier "Foo", then "Foo"
            // maps to B.Bar.
            foreach (KeyValuePair<string, Type> wPair in wIdentified)
            {
                wNamed[wPair.Key] = wPair.Value;
            }
            return wNamed;
        }

        private static IEnumerable<Type> LoadableTypes(Assembly aAssembly)
        {
            try
            {
                return aAssembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                // An assembly that loads only partly still contributes the types that did load.
                // Any other failure contributes none.
                return e.Types.Where(t => t != null);
            }
            catch
            {
                return Enumerable.Empty<Type>();
            }
        }

        private static string StaticIdentifier(Type aType)
        {
            const BindingFlags wFlags = BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy;
            FieldInfo wField = aType.GetField("FactoryIdentifier", wFlags);
            // DeclaringType must be the class itself, so a subclass does not take its parent's
            // identifier through FlattenHierarchy and falls back to its own name. A field is
            // checked before a property, and a non-string value counts as no identifier.
            if (wField != null && wField.DeclaringType == aType)
            {
                return wField.GetValue(null) as string;
            }
            PropertyInfo wProperty = aType.GetProperty("FactoryIdentifier", wFlags);
            if (wProperty != null && wProperty.DeclaringType == aType && wProperty.GetIndexParameters().Length == 0)
            {
                return wProperty.GetValue(null, null) as string;
            }
            return null;
        }

        private static string InstanceIdentifier(Type aType)
        {
            try
            {
                // This runs the class's parameterless constructor, public or not, during the scan.
                // A class without one, or whose constructor throws, is known only by its class
                // name.
                IFactorable wInstance = Activator.CreateInstance(aType, true) as IFactorable;
                return wInstance == null ? null : wInstance.getFactoryIdentifier();
            }
            catch
            {
                return null;
            }
        }
    }
}
