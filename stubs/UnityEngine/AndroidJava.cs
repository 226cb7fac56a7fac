// Stand-in for UnityEngine.AndroidJavaObject / AndroidJavaClass (there is no device and no Java VM):
// android.util.Log's calls write their line to the console, as the device log would; every other Java call
// returns its type's default.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        protected readonly string m_className;

        public AndroidJavaObject(string className, params object[] args)
        {
            m_className = className;
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return default(T);
        }

        public void Call(string methodName, params object[] args)
        {
        }

        public T GetStatic<T>(string fieldName)
        {
            return default(T);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            if (m_className == "android.util.Log" && args.Length == 2)
                Console.WriteLine(methodName.ToUpperInvariant() + "/" + args[0] + ": " + args[1]);
            return default(T);
        }

        public void CallStatic(string methodName, params object[] args)
        {
            CallStatic<object>(methodName, args);
        }

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
