using System;
using System.Collections.Generic;

namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers.Scheduling
{
    /// <summary>
    /// A half-open span of time [Start, End) used to compute resource availability: a moment t is
    /// covered when Start &lt;= t &lt; End. Tag carries caller data (the availability indicator key
    /// of an exception).
    /// </summary>
    public class DateSpan : IComparable<DateSpan>
    {
        /// <summary>
        /// Returned by Intersect when two spans do not overlap.
        /// </summary>
        public static readonly DateSpan NoValueDateSpan = new DateSpan(DateTime.MinValue, DateTime.MinValue);

        private DateTime mStart;
        private DateTime mEnd;
        private object mTag;

        public DateSpan(DateTime start, DateTime end)
        {
            mStart = start;
            mEnd = end;
        }

        public DateTime Start
        {
            get { return mStart; }
            set { mStart = value; }
        }

        public DateTime End
        {
            get { return mEnd; }
            set { mEnd = value; }
        }

        public object Tag
        {
            get { return mTag; }
            set { mTag = value; }
        }

        public bool IsEmpty
        {
            get { return mEnd <= mStart; }
        }

        /// <summary>
        /// The common part of this span and the other one, or NoValueDateSpan when they do not overlap.
        /// </summary>
        public DateSpan Intersect(DateSpan other)
        {
            if (other == null)
            {
                return NoValueDateSpan;
            }
            DateTime start = mStart > other.mStart ? mStart : other.mStart;
            DateTime end = mEnd < other.mEnd ? mEnd : other.mEnd;
            if (end <= start)
            {
                return NoValueDateSpan;
            }
            return new DateSpan(start, end);
        }

        /// <summary>
        /// What remains of this span once the other span is taken out of it:
        /// null when the other span covers it completely, an array holding this very span when they do
        /// not overlap, two pieces when the other span lies strictly inside, otherwise the one piece left.
        /// </summary>
        public DateSpan[] Subtract(DateSpan other)
        {
            if (other == null || other.mEnd <= mStart || other.mStart >= mEnd)
            {
                return new DateSpan[] { this };
            }
            if (other.mStart <= mStart && other.mEnd >= mEnd)
            {
                return null;
            }
            if (other.mStart > mStart && other.mEnd < mEnd)
            {
                return new DateSpan[] { CopyWith(mStart, other.mStart), CopyWith(other.mEnd, mEnd) };
            }
            if (other.mStart > mStart)
            {
                // the other span cuts off the tail
                return new DateSpan[] { CopyWith(mStart, other.mStart) };
            }
            // the other span cuts off the head
            return new DateSpan[] { CopyWith(other.mEnd, mEnd) };
        }

        /// <summary>
        /// Both lists merged into one sorted list in which overlapping or touching spans are joined.
        /// Neither input list is changed.
        /// </summary>
        public static List<DateSpan> UnionSpans(List<DateSpan> first, List<DateSpan> second)
        {
            List<DateSpan> all = new List<DateSpan>();
            if (first != null)
            {
                all.AddRange(first);
            }
            if (second != null)
            {
                all.AddRange(second);
            }
            all.Sort();

            List<DateSpan> result = new List<DateSpan>();
            DateSpan current = null;
            foreach (DateSpan span in all)
            {
                if (span == null)
                {
                    continue;
                }
                if (current == null)
                {
                    current = span.CopyWith(span.mStart, span.mEnd);
                    continue;
                }
                if (span.mStart <= current.mEnd)
                {
                    if (span.mEnd > current.mEnd)
                    {
                        current.mEnd = span.mEnd;
                    }
                }
                else
                {
                    result.Add(current);
                    current = span.CopyWith(span.mStart, span.mEnd);
                }
            }
            if (current != null)
            {
                result.Add(current);
            }
            return result;
        }

        public int CompareTo(DateSpan other)
        {
            if (other == null)
            {
                return 1;
            }
            int result = mStart.CompareTo(other.mStart);
            return result != 0 ? result : mEnd.CompareTo(other.mEnd);
        }

        public override string ToString()
        {
            return mStart.ToString() + " - " + mEnd.ToString();
        }

        private DateSpan CopyWith(DateTime start, DateTime end)
        {
            DateSpan span = new DateSpan(start, end);
            span.mTag = mTag;
            return span;
        }
    }
}
