// Stand-in for Unity's TransientLifetimeManager: keeps nothing, so every resolve builds a new object.
namespace Microsoft.Practices.Unity
{
    public class TransientLifetimeManager : LifetimeManager
    {
        public override object GetValue()
        {
            return null;
        }

        public override void SetValue(object newValue)
        {
        }
    }
}
