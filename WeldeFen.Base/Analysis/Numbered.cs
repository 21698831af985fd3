/*
 * Pairs a value with its number and Guid for storage in a NumberDictionary. Guid is copied from
 * value.Id when the struct is constructed, and Equals compares only the wrapped values, ignoring
 * Number.
 */
using WeldeFen.Base.General;
using Newtonsoft.Json;
using System;

namespace WeldeFen.Base.Analysis
{
    public struct Numbered<T> : IEquatable<Numbered<T>>, INumbered where T : IUnique
    {
        public Numbered(int number, T value)
        {
            Number = number;
            Value = value;
            Guid = value.Id;
        }

        public int Number { get; set; }
        public T Value { get; set; }
        public bool Equals(Numbered<T> other)
        {
            return Value.Equals(other.Value);
        }
        public Guid Guid { get; set; }
    }
}
