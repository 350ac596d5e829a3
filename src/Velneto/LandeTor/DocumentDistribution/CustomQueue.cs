using System;
using System.Collections.Generic;

namespace Velneto.LandeTor.DocumentDistribution
{
    /// <summary>
    /// A first in, first out queue that several threads share.
    /// </summary>
    public class CustomQueue<T>
    {
        private readonly Queue<T> mItems = new Queue<T>();

        public int Count
        {
            get
            {
                lock (mItems)
                {
                    return mItems.Count;
                }
            }
        }

        public void Enqueue(T aItem)
        {
            lock (mItems)
            {
                mItems.Enqueue(aItem);
            }
        }

        /// <summary>
        /// The oldest item; throws InvalidOperationException when the queue is empty.
        /// </summary>
        public T Dequeue()
        {
            lock (mItems)
            {
                return mItems.Dequeue();
            }
        }

        public void Clear()
        {
            lock (mItems)
            {
                mItems.Clear();
            }
        }
    }
}
