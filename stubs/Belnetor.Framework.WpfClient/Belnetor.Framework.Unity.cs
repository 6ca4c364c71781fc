// Stand-in for the framework's Belnetor.Framework.Unity namespace; not the real code.
using System;
using System.Linq;
using Prism.Ioc;
using Unity;
using Unity.Injection;
using Unity.Lifetime;
using Unity.Policy;
using Unity.Resolution;

namespace Belnetor.Framework.Unity
{
    /// <summary>
    /// The resolver over the container that creates it, so a child container's adapter sees the
    /// child's registrations.
    /// </summary>
    public sealed class UnityContainerAdapter : IResolver, IContainerRegistry, IContainerProvider
    {
        private readonly IUnityContainer m_container;

        public UnityContainerAdapter(IUnityContainer container)
        {
            m_container = container;
        }

        public T Resolve<T>()
        {
            return m_container.Resolve<T>();
        }

        public T Resolve<T>(string name)
        {
            return m_container.Resolve<T>(name);
        }
    }

    /// <summary>
    /// Selects the longest constructor whose leading parameters take the given values; the
    /// container resolves the remaining parameters. A value may be a plain value or a Unity
    /// parameter such as ResolvedParameter or InjectionParameter.
    /// </summary>
    public sealed class PartialInjectionConstructor : InjectionMember
    {
        private readonly object[] m_values;

        public PartialInjectionConstructor(params object[] values)
        {
            m_values = values;
        }

        public override void AddPolicies<TContext, TPolicySet>(Type registeredType, Type mappedType, string name, ref TPolicySet policies)
        {
            var constructor = mappedType.GetConstructors()
                                        .Where(c => c.GetParameters().Length >= m_values.Length
                                                    && c.GetParameters().Take(m_values.Length).Select((p, i) => Fits(m_values[i], p.ParameterType)).All(fits => fits))
                                        .OrderByDescending(c => c.GetParameters().Length)
                                        .First();
            var parameters = constructor.GetParameters();

            ResolveDelegate<TContext> build = (ref TContext context) =>
            {
                var arguments = new object[parameters.Length];
                for (var i = 0; i < arguments.Length; i++)
                {
                    var type = parameters[i].ParameterType;
                    arguments[i] = i >= m_values.Length ? context.Resolve(type, null)
                        : m_values[i] is IResolverFactory<Type> factory ? factory.GetResolver<TContext>(type)(ref context)
                        : m_values[i] is IResolve value ? value.Resolve(ref context)
                        : m_values[i];
                }
                return constructor.Invoke(arguments);
            };
            policies.Set(typeof(ResolveDelegate<TContext>), build);
        }

        private static bool Fits(object value, Type type)
        {
            return value is ParameterValue parameter ? parameter.Equals(type)
                : value == null ? !type.IsValueType
                : type.IsInstanceOfType(value);
        }
    }

    /// <summary>
    /// Keeps one instance for the container, which the container does not dispose of.
    /// </summary>
    public sealed class ExternallyControlledLifetimeManagerEx : ContainerControlledLifetimeManager
    {
        protected override LifetimeManager OnCreateLifetimeManager()
        {
            return new ExternallyControlledLifetimeManagerEx();
        }

        protected override void Dispose(bool disposing)
        {
        }
    }
}
