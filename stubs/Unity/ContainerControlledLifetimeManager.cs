// Stand-in for Unity's ContainerControlledLifetimeManager: one shared object per registration, disposed with
// the container.
using System;

namespace Microsoft.Practices.Unity
{
    public class ContainerControlledLifetimeManager : LifetimeManager, IDisposable
    {
        private readonly object mLock = new object();
        private object mValue;

        /// <summary>
        /// Unlike Unity, which holds the lock from an empty GetValue until SetValue, this stub
        /// releases it at once.
        /// </summary>
        public override object GetValue()
        {
            lock (mLock)
            {
                return mValue;
            }
        }

        public override void SetValue(object newValue)
        {
            lock (mLock)
            {
                mValue = newValue;
            }
        }

        public override void RemoveValue()
        {
            Dispose();
        }

        public void Dispose()
        {
            object value;
            lock (mLock)
            {
                value = mValue;
                mValue = null;
            }
            (value as IDisposable)?.Dispose();
        }
    }
}
