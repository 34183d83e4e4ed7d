// Stand-in for the Boo runtime (Boo.Lang): the generator base class that UnityScript-compiled coroutines derive from.
using System.Collections;
using System.Collections.Generic;

namespace Boo.Lang
{
    public abstract class GenericGenerator<T> : IEnumerable<T>
    {
        public abstract IEnumerator<T> GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public override string ToString()
        {
            return "generator(" + typeof(T) + ")";
        }
    }
}
