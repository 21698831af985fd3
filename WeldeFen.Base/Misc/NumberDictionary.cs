/*
 * Dictionary of numbered items keyed by Number that also keeps a second index by Guid. Add, Remove
 * and Contains hide the base members to keep both indexes in step, so calls made through a
 * Dictionary<int, T> reference skip the Guid index. After deserialization the Guid index is
 * rebuilt from the restored entries.
 */
using WeldeFen.Base.General;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace WeldeFen.Base.Misc
{
    public class NumberDictionary<T> : Dictionary<int, T> where T : INumbered
    {
        private int _currentNumber = 1;
        [JsonConstructor]
        public NumberDictionary() { }

        protected Dictionary<Guid, T> _guidDict = new Dictionary<Guid, T>();
        /// <summary>
        /// Scans upward from a counter that only rises, so freed lower numbers are not handed out
        /// again: with keys 1, 2, 4 and the counter at 1 it returns 3, then 5. The counter advances
        /// even if the number is never added.
        /// </summary>
        public int GetNextNumber()
        {
            while (ContainsKey(_currentNumber))
            {
                _currentNumber++;
            }
            var number = _currentNumber;
            _currentNumber++;
            return number;
        }

        /// <summary>
        /// A duplicate Number makes the base Add throw before the Guid index is touched.
        /// </summary>
        public new void Add(T item)
        {
            base.Add(item.Number, item);
            _guidDict.Add(item.Guid, item);
        }

        public void AddRange(IEnumerable<T> items)
        {
            foreach (T item in items)
            {
                this.Add(item);
            }
        }


        public bool ContainsGuid(Guid guid)
        {
            return _guidDict.ContainsKey(guid);
        }

        public T GetByGuid(Guid guid)
        {
            // Throws KeyNotFoundException for an unknown Guid, so check with ContainsGuid first.
            return _guidDict[guid];
        }

        public new void Remove(T item)
        {
            base.Remove(item.Number);
            _guidDict.Remove(item.Guid);
        }

        /// <summary>
        /// Matches on Number only, not on the item itself.
        /// </summary>
        public new bool Contains(T item)
        {
            return ContainsKey(item.Number);
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            foreach (var item in this)
            {
                this._guidDict.Add(item.Value.Guid, item.Value);
            }
        }
    }
}
