// Stand-in for Unity's LifetimeManager: where a built object is kept between resolves.
namespace Microsoft.Practices.Unity
{
    public abstract class LifetimeManager
    {
        public abstract object GetValue();

        public abstract void SetValue(object newValue);

        public virtual void RemoveValue()
        {
        }
    }
}
