// Stand-in for TinyIoC's TinyIoCContainer: only the members the app calls.
// Register keeps an instance or a factory per type; Resolve returns it, builds an unregistered
// concrete class with a parameterless constructor anew, and gives null for anything else.
using System;
using System.Collections.Concurrent;

namespace TinyIoC
{
    public sealed class NamedParameterOverloads
    {
    }

    public sealed class RegisterOptions
    {
    }

    public sealed class TinyIoCContainer
    {
        private readonly ConcurrentDictionary<Type, Func<object>> m_oRegistrations = new ConcurrentDictionary<Type, Func<object>>();

        public static TinyIoCContainer Current { get; } = new TinyIoCContainer();

        public RegisterOptions Register<RegisterType>(Func<TinyIoCContainer, NamedParameterOverloads, RegisterType> fnFactory) where RegisterType : class
        {
            m_oRegistrations[typeof(RegisterType)] = () => fnFactory(this, new NamedParameterOverloads());
            return new RegisterOptions();
        }

        public RegisterOptions Register<RegisterType>(RegisterType oInstance) where RegisterType : class
        {
            m_oRegistrations[typeof(RegisterType)] = () => oInstance;
            return new RegisterOptions();
        }

        public T Resolve<T>() where T : class
        {
            if (m_oRegistrations.TryGetValue(typeof(T), out Func<object> fnFactory))
            {
                return (T)fnFactory();
            }
            Type oType = typeof(T);
            if (!oType.IsAbstract && !oType.IsInterface && oType.GetConstructor(Type.EmptyTypes) != null)
            {
                return (T)Activator.CreateInstance(oType);
            }
            return null;
        }
    }
}
