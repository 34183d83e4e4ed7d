// Stand-in for the Boo runtime (Boo.Lang): the state-machine enumerator base of UnityScript-compiled coroutines (state 0 = start, 1 = finished).
using System;
using System.Collections;
using System.Collections.Generic;

namespace Boo.Lang
{
    public abstract class GenericGeneratorEnumerator<T> : IEnumerator<T>
    {
        protected T _current;
        protected int _state;

        public T Current
        {
            get { return _current; }
        }

        object IEnumerator.Current
        {
            get { return _current; }
        }

        public abstract bool MoveNext();

        public void Reset()
        {
            throw new NotSupportedException("Generators cannot be reset.");
        }

        public virtual void Dispose()
        {
        }

        protected bool Yield(int state, T value)
        {
            _state = state;
            _current = value;
            return true;
        }

        protected bool YieldDefault(int state)
        {
            _state = state;
            _current = default(T);
            return true;
        }
    }
}
