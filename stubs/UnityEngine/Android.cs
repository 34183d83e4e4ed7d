// Stand-in for UnityEngine.AndroidJavaObject / AndroidJavaClass (Unity engine): the Java plug-ins of
// the phone. Each call is recorded with its arguments and answered as the service does when nothing is signed in or
// paid: false, null, 0.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        public static readonly List<(string name, object[] args)> Calls = new List<(string name, object[] args)>();
        // What the Java side answers once a test's own call signed in or set it up: "class.method" -> answer from the arguments.
        public static readonly Dictionary<string, Func<object[], object>> Answers = new Dictionary<string, Func<object[], object>>();
        public readonly string className;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            Calls.Add(("new " + className, args));
        }

        public void Call(string methodName, params object[] args)
        {
            Calls.Add((className + "." + methodName, args));
            Func<object[], object> set;
            if (Answers.TryGetValue(className + "." + methodName, out set)) set(args);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            Calls.Add((className + "." + methodName, args));
            Func<object[], object> set;
            if (Answers.TryGetValue(className + "." + methodName, out set)) return (T)set(args);
            return Answer<T>(methodName);
        }

        // A Java object handed back (an activity, a plug-in instance) is there; any other answer is empty.
        static T Answer<T>(string member)
        {
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(member) : default(T);
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Calls.Add((className + "." + methodName, args));
        }

        public IntPtr GetRawObject()
        {
            return IntPtr.Zero;
        }

        public IntPtr GetRawClass()
        {
            return IntPtr.Zero;
        }

        public T GetStatic<T>(string fieldName)
        {
            Calls.Add((className + "." + fieldName, new object[0]));
            return Answer<T>(fieldName);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}

namespace UnityEngine
{
    public static class AndroidJNIHelper
    {
        public static IntPtr GetMethodID(IntPtr javaClass, string methodName, string signature)
        {
            return IntPtr.Zero;
        }

        public static jvalue[] CreateJNIArgArray(object[] args)
        {
            return new jvalue[args.Length];
        }
    }

    public static class AndroidJNI
    {
        public static IntPtr CallObjectMethod(IntPtr obj, IntPtr methodID, jvalue[] args)
        {
            AndroidJavaObject.Calls.Add(("JNI.CallObjectMethod", new object[0]));
            return IntPtr.Zero;
        }
    }

    public struct jvalue
    {
    }
}
