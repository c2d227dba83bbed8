// Stand-in for Unity's UnityEngine.AndroidJavaObject and AndroidJavaProxy (the phone's Java side is not here).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    // A Java object with no Java behind it: each call is written to the log and remembered.
    public class AndroidJavaObject
    {
        // One call made on the Java side.
        public sealed record JavaCall(string ClassName, string Method, object[] Args);

        // Every call made so far, oldest first.
        public static readonly List<JavaCall> Calls = new List<JavaCall>();

        private readonly string m_className;

        public AndroidJavaObject(string className)
        {
            m_className = className;
        }

        public void Call(string methodName, params object[] args)
        {
            Record(methodName, args);
        }

        // No Java answers, so the result is the type's default.
        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            Record(methodName, args);
            return default(ReturnType);
        }

        private void Record(string methodName, object[] args)
        {
            Calls.Add(new JavaCall(m_className, methodName, args));
            Debug.Log("Java " + m_className + "." + methodName + "(" + string.Join(", ", args.Select(Describe)) + ")");
        }

        private static string Describe(object arg)
        {
            if (arg == null)
            {
                return "null";
            }
            if (arg is string text)
            {
                return "\"" + text + "\"";
            }
            if (arg is AndroidJavaProxy)
            {
                return arg.GetType().Name;
            }
            return Convert.ToString(arg, CultureInfo.InvariantCulture);
        }
    }

    // A C# object that the Java side calls back.
    public class AndroidJavaProxy
    {
        public AndroidJavaProxy(string javaInterface)
        {
        }

        // The Java side calls the method of that name, its arguments converted to the parameter types.
        public virtual AndroidJavaObject Invoke(string methodName, object[] args)
        {
            MethodInfo method = GetType()
                .GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == args.Length);
            if (method == null)
            {
                throw new Exception("No such proxy method: " + GetType().Name + "." + methodName + " with " + args.Length + " arguments");
            }
            ParameterInfo[] parameters = method.GetParameters();
            object[] values = new object[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                Type type = parameters[i].ParameterType;
                values[i] = type.IsInstanceOfType(args[i]) ? args[i] : Convert.ChangeType(args[i], type, CultureInfo.InvariantCulture);
            }
            try
            {
                return method.Invoke(this, values) as AndroidJavaObject;
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }
    }
}
