// Stand-in for the WebActivatorEx package, which no registry here serves: runs the methods that
// this assembly's PreApplicationStartMethod attributes name before the application starts, and
// those of its ApplicationShutdownMethod attributes when the application shuts down.
using System;
using System.Reflection;
using System.Web.Hosting;

[assembly: System.Web.PreApplicationStartMethod(typeof(WebActivatorEx.ActivationManager), "Run")]

namespace WebActivatorEx
{
    public abstract class ActivationMethodAttribute : Attribute
    {
        protected ActivationMethodAttribute(Type type, string methodName)
        {
            Type = type;
            MethodName = methodName;
        }

        public Type Type { get; private set; }

        public string MethodName { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class PreApplicationStartMethodAttribute : ActivationMethodAttribute
    {
        public PreApplicationStartMethodAttribute(Type type, string methodName) : base(type, methodName)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ApplicationShutdownMethodAttribute : ActivationMethodAttribute
    {
        public ApplicationShutdownMethodAttribute(Type type, string methodName) : base(type, methodName)
        {
        }
    }

    public class ActivationManager : IRegisteredObject
    {
        public static void Run()
        {
            Invoke<PreApplicationStartMethodAttribute>();
            HostingEnvironment.RegisterObject(new ActivationManager());
        }

        public void Stop(bool immediate)
        {
            Invoke<ApplicationShutdownMethodAttribute>();
            HostingEnvironment.UnregisterObject(this);
        }

        private static void Invoke<T>() where T : ActivationMethodAttribute
        {
            // Only this assembly's attributes are read, whereas WebActivatorEx scans every
            // assembly in the application's bin folder; there is no Order property to sort the
            // methods either.
            foreach (T attribute in typeof(ActivationManager).Assembly.GetCustomAttributes(typeof(T), false))
            {
                attribute.Type.GetMethod(attribute.MethodName, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Invoke(null, null);
            }
        }
    }
}
