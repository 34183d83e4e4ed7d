// Stand-in for UnityEngine.MonoBehaviour (Unity engine): the base of the game's scripts, with
// coroutines and delayed calls run by the stand-in's frame loop (Scene).
using System;
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Scene.StartCoroutine(this, routine);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            object result = Scene.Call(this, methodName, value, true);
            return result is IEnumerator e ? Scene.StartCoroutine(this, e, methodName) : null;
        }

        public Coroutine StartCoroutine_Auto(IEnumerator routine)
        {
            return StartCoroutine(routine);
        }

        public void StopCoroutine(string methodName)
        {
            Scene.StopCoroutines(this, methodName);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            Scene.StopCoroutines(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            Scene.StopCoroutines(this, routine);
        }

        public void StopAllCoroutines()
        {
            Scene.StopCoroutines(this, null);
        }

        public void Invoke(string methodName, float time)
        {
            Scene.Invoke(this, methodName, time, -1f);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Scene.Invoke(this, methodName, time, repeatRate);
        }

        public void CancelInvoke()
        {
            Scene.CancelInvoke(this, null);
        }

        public void CancelInvoke(string methodName)
        {
            Scene.CancelInvoke(this, methodName);
        }

        public bool IsInvoking(string methodName)
        {
            return Scene.IsInvoking(this, methodName);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }
}
