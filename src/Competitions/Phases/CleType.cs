/*
 * Wraps a single value so that two keys holding equal values, null included, compare equal and
 * hash alike. Both equality and hashing defer to the type's default comparer, letting GroupBy
 * gather rows by type.
 */
using System.Collections.Generic;

namespace LibSVC.Competitions.Phases
{
    /// <summary>GroupBy key on a promotion/relegation type (value equality).</summary>
    public class CleType<TType>
    {
        public CleType(TType type)
        {
            Type = type;
        }

        public TType Type { get; }

        public override bool Equals(object obj)
        {
            return obj is CleType<TType> autre && EqualityComparer<TType>.Default.Equals(Type, autre.Type);
        }

        public override int GetHashCode()
        {
            return EqualityComparer<TType>.Default.GetHashCode(Type);
        }
    }
}
