// Stand-in for the UnityScript runtime (UnityScript.Lang): the helpers behind UnityScript's 'for (x in collection)' loops.
using System.Collections;

namespace UnityScript.Lang
{
    public static class UnityRuntimeServices
    {
        // Lists are walked by index so that Update can write the loop variable back; null iterates nothing.
        public static IEnumerator GetEnumerator(object collection)
        {
            if (collection == null)
            {
                return new object[0].GetEnumerator();
            }
            if (collection is IEnumerator enumerator)
            {
                return enumerator;
            }
            if (collection is IList list)
            {
                return new ListUpdateableEnumerator(list);
            }
            if (collection is IEnumerable enumerable)
            {
                return enumerable.GetEnumerator();
            }
            throw new System.InvalidCastException("Cannot iterate over '" + collection.GetType() + "'.");
        }

        // Called after the loop body assigned the loop variable: stores it back when iterating a writable list.
        public static void Update(IEnumerator enumerator, object newValue)
        {
            if (enumerator is ListUpdateableEnumerator updateable)
            {
                updateable.Update(newValue);
            }
        }
    }
}
