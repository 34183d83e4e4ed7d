// Stand-in for the UnityScript runtime (UnityScript.Lang): UnityScript's dynamic Array, a growable list of objects.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityScript.Lang
{
    [Serializable]
    public class Array : CollectionBase
    {
        public Array()
        {
        }

        public Array(IEnumerable items)
        {
            foreach (object item in items)
            {
                InnerList.Add(item);
            }
        }

        // UnityScript arrays hold nulls (CollectionBase would reject them when written through IList).
        protected override void OnValidate(object value)
        {
        }

        public object this[int index]
        {
            get { return InnerList[index]; }
            set
            {
                if (index >= InnerList.Count) length = index + 1; // written past its end, the array grows
                InnerList[index] = value;
            }
        }

        // Setting the length truncates the array or pads it with nulls.
        public int length
        {
            get { return InnerList.Count; }
            set
            {
                if (value < InnerList.Count)
                {
                    InnerList.RemoveRange(value, InnerList.Count - value);
                }
                while (InnerList.Count < value)
                {
                    InnerList.Add(null);
                }
            }
        }

        public static implicit operator Array(System.Array array)
        {
            return array == null ? null : new Array(array);
        }

        public void Add(object value)
        {
            InnerList.Add(value);
        }

        // Removes the first element equal to value.
        public void Remove(object value)
        {
            InnerList.Remove(value);
        }

        // JavaScript-style push: appends and returns the new length.
        public int Push(object value)
        {
            InnerList.Add(value);
            return InnerList.Count;
        }

        public int push(object value)
        {
            return Push(value);
        }

        // Removes and returns the last element (null when empty, like JavaScript's undefined).
        public object Pop()
        {
            if (InnerList.Count == 0)
            {
                return null;
            }
            object last = InnerList[InnerList.Count - 1];
            InnerList.RemoveAt(InnerList.Count - 1);
            return last;
        }

        public void Sort()
        {
            InnerList.Sort();
        }

        public void Sort(Comparison<object> comparison)
        {
            InnerList.Sort(Comparer<object>.Create(comparison));
        }

        public System.Array ToBuiltin(Type type)
        {
            return InnerList.ToArray(type);
        }
    }
}
