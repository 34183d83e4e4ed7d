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

        public Coroutine StartCoroutine_Auto(IEnumerator routine)
        {
            return StartCoroutine(routine);
        }

        public void Invoke(string methodName, float time)
        {
            Scene.Invoke(this, methodName, time);
        }

        public void CancelInvoke(string methodName)
        {
            Scene.CancelInvoke(this, methodName);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }
}
