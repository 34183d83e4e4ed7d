// Stand-in for the UnityScript runtime (UnityScript.Lang): the by-index list enumerator that lets a 'for (x in list)' loop write x back.
using System;
using System.Collections;
using Boo.Lang.Runtime;

namespace UnityScript.Lang
{
    internal sealed class ListUpdateableEnumerator : IEnumerator
    {
        private readonly IList list;
        private int index = -1;
        private object current;

        public ListUpdateableEnumerator(IList list)
        {
            this.list = list;
        }

        public object Current
        {
            get
            {
                if (index < 0 || index >= list.Count)
                {
                    throw new InvalidOperationException("The enumerator is not positioned on an element.");
                }
                return current;
            }
        }

        public bool MoveNext()
        {
            if (index < list.Count)
            {
                index++;
            }
            if (index >= list.Count)
            {
                return false;
            }
            current = list[index];
            return true;
        }

        public void Reset()
        {
            index = -1;
            current = null;
        }

        // Writes only a changed value, and only while the slot still holds the element handed out (the loop may have edited the list).
        public void Update(object newValue)
        {
            if (index < 0 || index >= list.Count || list.IsReadOnly || RuntimeServices.EqualityOperator(newValue, current) || !Equals(list[index], current))
            {
                return;
            }
            list[index] = newValue;
            current = newValue;
        }
    }
}
