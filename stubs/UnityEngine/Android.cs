// Stand-in for Unity's Android bridge (AndroidJavaObject, AndroidJavaClass, AndroidJavaRunnable): there is
// no Java VM; each call writes one log line saying what was asked, and a call that gives back an object
// gives a handle that logs the same way.
using System;
using System.Linq;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public class AndroidJavaObject : IDisposable
    {
        readonly string className;
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }
        static string Describe(object[] args) { return string.Join(", ", args.Select(a => a is AndroidJavaObject o ? o.className : a?.ToString() ?? "null")); }
        T Answer<T>(string what)
        {
            Console.Out.WriteLine("[native] " + className + "." + what);
            if (typeof(T) == typeof(string)) return (T)(object)what;
            if (typeof(AndroidJavaObject).IsAssignableFrom(typeof(T))) return (T)(object)new AndroidJavaObject(className + "." + what);
            return default;
        }
        public void Call(string methodName, params object[] args)
        {
            Console.Out.WriteLine("[native] " + className + "." + methodName + "(" + Describe(args) + ")");
            foreach (AndroidJavaRunnable r in args.OfType<AndroidJavaRunnable>()) r();
        }
        public T Call<T>(string methodName, params object[] args) { return Answer<T>(methodName + "(" + Describe(args) + ")"); }
        public void CallStatic(string methodName, params object[] args) { Call(methodName, args); }
        public T CallStatic<T>(string methodName, params object[] args) { return Call<T>(methodName, args); }
        public T Get<T>(string fieldName) { return Answer<T>(fieldName); }
        public T GetStatic<T>(string fieldName) { return Answer<T>(fieldName); }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
