// Stand-in for the framework's Belnetor.Framework.Settings2 namespace; not the real code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Xml.Linq;
using Belnetor.Framework.Common;
using Belnetor.Framework.Common.Logging;
using Unity;
using Unity.Injection;
using Unity.Lifetime;

namespace Belnetor.Framework.Settings2
{
    /// <summary>
    /// The default of a setting property.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class SettingAttribute : Attribute
    {
        public SettingAttribute(object defaultValue)
        {
            DefaultValue = defaultValue;
        }

        public object DefaultValue { get; }
    }

    public interface ISettingsMetadata
    {
        object GetDefault(string name);
    }

    /// <summary>
    /// Defaults come from the given dictionary, else from the property's Setting attribute.
    /// </summary>
    public sealed class SettingsMetadata : ISettingsMetadata
    {
        private readonly Type m_settingsType;
        private readonly IDictionary<string, object> m_defaults;

        public SettingsMetadata(Type settingsType, IDictionary<string, object> defaults = null)
        {
            m_settingsType = settingsType;
            m_defaults = defaults ?? new Dictionary<string, object>();
        }

        public object GetDefault(string name)
        {
            return m_defaults.TryGetValue(name, out var value)
                ? value
                : m_settingsType.GetProperty(name)?.GetCustomAttribute<SettingAttribute>()?.DefaultValue;
        }
    }

    public interface ISettingsSource
    {
        bool TryGetValue(string name, out object value);

        void SetValue(string name, object value);
    }

    /// <summary>
    /// The framework keeps settings under a registry key; the stand-in keeps them in a file of its
    /// own, at the key's path under the user's local application data folder. The file is read when
    /// the source is created and written when a value is set; values are stored as text.
    /// </summary>
    public sealed class RegistrySettingsSource : ISettingsSource
    {
        private readonly string m_file;
        private readonly Dictionary<string, object> m_values = new Dictionary<string, object>();

        public RegistrySettingsSource(string key)
        {
            m_file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), key.Replace('\\', Path.DirectorySeparatorChar) + ".xml");
            if (File.Exists(m_file))
            {
                foreach (var setting in XElement.Load(m_file).Elements("setting"))
                {
                    m_values[(string)setting.Attribute("name")] = setting.Value;
                }
            }
        }

        public bool TryGetValue(string name, out object value)
        {
            return m_values.TryGetValue(name, out value);
        }

        public void SetValue(string name, object value)
        {
            m_values[name] = value;
            Directory.CreateDirectory(Path.GetDirectoryName(m_file));
            new XElement("settings", m_values.Select(pair => new XElement("setting", new XAttribute("name", pair.Key), Convert.ToString(pair.Value, CultureInfo.InvariantCulture))))
                .Save(m_file);
        }
    }

    public interface ISettingsRepository
    {
        /// <summary>
        /// Loads the setting registered under the name, or without a name.
        /// </summary>
        Task<T> Load<T>(string name = null);

        void RegisterRegistrySetting<TInterface, TImplementation>(bool perUser, string key)
            where TImplementation : TInterface;

        void RegisterRegistrySetting<TInterface, TImplementation>(string name, bool perUser, string key, Dictionary<string, object> defaults)
            where TImplementation : TInterface;
    }

    /// <summary>
    /// Creates each registered settings object once, over the store of its key.
    /// </summary>
    internal sealed class SettingsRepository : ISettingsRepository
    {
        private readonly ILogger m_logger;
        private readonly IErrorSink m_errorSink;
        private readonly Dictionary<(Type, string), Lazy<object>> m_settings = new Dictionary<(Type, string), Lazy<object>>();

        public SettingsRepository(ILogger logger, IErrorSink errorSink)
        {
            m_logger = logger;
            m_errorSink = errorSink;
        }

        public Task<T> Load<T>(string name = null)
        {
            return Task.FromResult((T)m_settings[(typeof(T), name)].Value);
        }

        public void RegisterRegistrySetting<TInterface, TImplementation>(bool perUser, string key)
            where TImplementation : TInterface
        {
            RegisterRegistrySetting<TInterface, TImplementation>(null, perUser, key, null);
        }

        public void RegisterRegistrySetting<TInterface, TImplementation>(string name, bool perUser, string key, Dictionary<string, object> defaults)
            where TImplementation : TInterface
        {
            m_settings[(typeof(TInterface), name)] = new Lazy<object>(() => Activator.CreateInstance(typeof(TImplementation), m_logger, m_errorSink,
                new SettingsMetadata(typeof(TImplementation), defaults), new RegistrySettingsSource(key)));
        }
    }

    public static class RegistryHelper
    {
        public static string FormatApplicationStateRegistryKey(string application, string name)
        {
            return $@"Software\Quanovel Financial\{application}\State\{name}";
        }
    }

    public static class RegistrySettingsExtensions
    {
        public static IUnityContainer RegisterRegistrySettings<TInterface, TImplementation>(this IUnityContainer container, LifetimeManager lifetimeManager, bool perUser, string key)
            where TImplementation : TInterface
        {
            return container.RegisterType<TInterface, TImplementation>((ITypeLifetimeManager)lifetimeManager, SettingsConstructor<TImplementation>(key));
        }

        public static IUnityContainer RegisterRegistrySettings<TImplementation>(this IUnityContainer container, LifetimeManager lifetimeManager, bool perUser, string key)
        {
            return container.RegisterType<TImplementation>((ITypeLifetimeManager)lifetimeManager, SettingsConstructor<TImplementation>(key));
        }

        private static InjectionConstructor SettingsConstructor<TImplementation>(string key)
        {
            return new InjectionConstructor(typeof(ILogger), typeof(IErrorSink), new SettingsMetadata(typeof(TImplementation)), new RegistrySettingsSource(key));
        }
    }

    /// <summary>
    /// Reads a registry hive; the stand-in has no registry to read.
    /// </summary>
    public interface IRegistryAccessor
    {
    }

    internal sealed class RegistryAccessor : IRegistryAccessor
    {
    }
}
