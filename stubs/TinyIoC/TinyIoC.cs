// Stand-in for the TinyIoC container (not served by any registry here), with the registration
// forms and lifetimes the project calls: an interface mapped to an implementation is one shared
// instance, a concrete type is a new instance per resolve unless made a singleton, instances and
// factories (also for open generic types) are kept as given; constructors are injected through the
// constructor with the most parameters that all resolve, the container itself included.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace TinyIoC
{
    public class NamedParameterOverloads : Dictionary<string, object>
    {
    }

    public class TinyIoCResolutionException : Exception
    {
        public TinyIoCResolutionException(Type type, Exception innerException = null)
            : base("Unable to resolve type: " + type.FullName, innerException)
        {
        }
    }

    public sealed class TinyIoCContainer : IDisposable
    {
        public sealed class RegisterOptions
        {
            private readonly Registration _registration;

            internal RegisterOptions(Registration registration)
            {
                _registration = registration;
            }

            public RegisterOptions AsSingleton()
            {
                // Only sets the flag, so a factory registration is still called on every resolve,
                // because the factory branch in Resolve comes before the singleton one; TinyIoC
                // instead throws a registration exception when a delegate factory registration is
                // made a singleton.
                _registration.Singleton = true;
                return this;
            }
        }

        internal sealed class Registration
        {
            public Type ImplementationType;
            public Func<TinyIoCContainer, NamedParameterOverloads, object> Factory;
            public bool Singleton;
            public object Instance;
        }

        private readonly Dictionary<Type, Registration> _registrations = new Dictionary<Type, Registration>();
        private readonly object _lock = new object();

        public static TinyIoCContainer Current { get; } = new TinyIoCContainer();

        public RegisterOptions Register<RegisterType, RegisterImplementation>()
            where RegisterType : class
            where RegisterImplementation : class, RegisterType
        {
            return Add(typeof(RegisterType), new Registration { ImplementationType = typeof(RegisterImplementation), Singleton = true });
        }

        public RegisterOptions Register<RegisterType>()
            where RegisterType : class
        {
            return Add(typeof(RegisterType), new Registration { ImplementationType = typeof(RegisterType) });
        }

        public RegisterOptions Register<RegisterType>(RegisterType instance)
            where RegisterType : class
        {
            return Add(typeof(RegisterType), new Registration { Instance = instance, Singleton = true });
        }

        public RegisterOptions Register<RegisterType>(Func<TinyIoCContainer, NamedParameterOverloads, RegisterType> factory)
            where RegisterType : class
        {
            return Add(typeof(RegisterType), new Registration { Factory = (c, p) => factory(c, p) });
        }

        public RegisterOptions Register(Type registerType, Func<TinyIoCContainer, NamedParameterOverloads, object> factory)
        {
            return Add(registerType, new Registration { Factory = factory });
        }

        public ResolveType Resolve<ResolveType>()
            where ResolveType : class
        {
            return (ResolveType)Resolve(typeof(ResolveType), new NamedParameterOverloads());
        }

        public ResolveType Resolve<ResolveType>(NamedParameterOverloads parameters)
            where ResolveType : class
        {
            return (ResolveType)Resolve(typeof(ResolveType), parameters);
        }

        public object Resolve(Type resolveType)
        {
            return Resolve(resolveType, new NamedParameterOverloads());
        }

        public object Resolve(Type resolveType, NamedParameterOverloads parameters)
        {
            if (resolveType == typeof(TinyIoCContainer))
            {
                return this;
            }

            Registration registration = Find(resolveType);
            if (registration == null)
            {
                if (!IsConstructible(resolveType))
                {
                    throw new TinyIoCResolutionException(resolveType);
                }
                return Construct(resolveType, parameters);
            }

            if (registration.Factory != null)
            {
                return registration.Factory(this, parameters);
            }

            if (!registration.Singleton)
            {
                return Construct(registration.ImplementationType, parameters);
            }

            lock (registration)
            {
                if (registration.Instance == null)
                {
                    registration.Instance = Construct(registration.ImplementationType, parameters);
                }
                return registration.Instance;
            }
        }

        public bool CanResolve<ResolveType>()
            where ResolveType : class
        {
            return CanResolve(typeof(ResolveType));
        }

        /// <summary>
        /// Empties the container; it can be filled again afterwards.
        /// </summary>
        public void Dispose()
        {
            // Only drops the registrations, so the singletons built from them are not disposed;
            // TinyIoC's Dispose also disposes the IDisposable singletons it created.
            lock (_lock)
            {
                _registrations.Clear();
            }
        }

        private RegisterOptions Add(Type registerType, Registration registration)
        {
            lock (_lock)
            {
                _registrations[registerType] = registration;
            }
            return new RegisterOptions(registration);
        }

        private Registration Find(Type type)
        {
            lock (_lock)
            {
                Registration registration;
                if (_registrations.TryGetValue(type, out registration))
                {
                    return registration;
                }
                if (type.IsGenericType && _registrations.TryGetValue(type.GetGenericTypeDefinition(), out registration))
                {
                    return registration;
                }
                return null;
            }
        }

        private bool CanResolve(Type type)
        {
            return type == typeof(TinyIoCContainer) || Find(type) != null || IsConstructible(type);
        }

        private static bool IsConstructible(Type type)
        {
            return type.IsClass && !type.IsAbstract && !type.ContainsGenericParameters && type != typeof(string);
        }

        private object Construct(Type type, NamedParameterOverloads parameters)
        {
            var constructors = type.GetConstructors().OrderByDescending(c => c.GetParameters().Length);
            foreach (ConstructorInfo constructor in constructors)
            {
                var parameterInfos = constructor.GetParameters();
                if (!parameterInfos.All(p => parameters.ContainsKey(p.Name) || CanResolve(p.ParameterType)))
                {
                    continue;
                }

                try
                {
                    var arguments = parameterInfos
                        .Select(p => parameters.ContainsKey(p.Name) ? parameters[p.Name] : Resolve(p.ParameterType))
                        .ToArray();
                    return constructor.Invoke(arguments);
                }
                catch (TargetInvocationException exception)
                {
                    throw new TinyIoCResolutionException(type, exception.InnerException);
                }
            }
            throw new TinyIoCResolutionException(type);
        }
    }
}
