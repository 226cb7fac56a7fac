// Stand-in for UnityEngine.AndroidJavaObject / AndroidJavaClass (there is no device and no Java VM):
// android.util.Log's calls write their line to the console, as the device log would; a call or static field that
// gives a Java object gives a stand-in object for it (so a chain such as UnityPlayer.currentActivity.moveTaskToBack
// goes through), each instance call is logged as what the device would do, and every other value is its type's
// default.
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
            Call(methodName, args);
            return JavaValue<T>(m_className + "." + methodName + "()");
        }

        public void Call(string methodName, params object[] args)
        {
            Debug.Log("[Android] " + m_className + "." + methodName + "(" + string.Join(", ", args) + ")");
        }

        public T GetStatic<T>(string fieldName)
        {
            return JavaValue<T>(m_className + "." + fieldName);
        }

        static T JavaValue<T>(string name)
        {
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(name) : default(T);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            if (m_className == "android.util.Log" && args.Length == 2)
                Console.WriteLine(methodName.ToUpperInvariant() + "/" + args[0] + ": " + args[1]);
            return default(T);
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
