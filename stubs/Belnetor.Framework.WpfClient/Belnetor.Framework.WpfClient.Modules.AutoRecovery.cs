// Stand-in for the framework's Belnetor.Framework.WpfClient.Modules.AutoRecovery namespace; not the real code.
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Xml.Linq;
using Belnetor.Framework.Common;
using Belnetor.Framework.Common.Logging;
using Belnetor.Framework.Settings2;
using Belnetor.Framework.WpfClient.Activities;
using Belnetor.Framework.WpfClient.ViewModels;

namespace Belnetor.Framework.WpfClient.Modules.AutoRecovery
{
    public static class AutoSaveXmlInfo
    {
        public static readonly XNamespace XmlNamespace = "urn:belnetor:autosave";
    }

    public interface IAutoSaveSnapshot
    {
        void WriteAutoSaveXml(XElement element);
    }

    public interface IAutoSaver
    {
        XDocument Generate();
    }

    public interface IDirtyItem
    {
    }

    public interface IAutoRecovery
    {
        void DocumentOpened(object item, IAutoSaver saver);

        void DocumentChanged(object item, IAutoSaver saver);

        void DocumentClosed(object item);

        Task PersistAndFlush();

        void Clear();

        void Terminate();
    }

    public interface IAutoSaveUser : IDocumentActivity
    {
        bool HasOpenItems { get; }

        string ItemDescription { get; }

        IAutoRecovery GetAutoRecovery();

        IEnumerable<IDirtyItem> GetUnsavedItems();

        void OpenAutoSave(XDocument[] documents);
    }

    public interface IAutoRecoveryGlobalSettings
    {
        bool Enabled { get; }
    }

    public sealed class AutoRecoveryGlobalSettings : AutoSaveSettingsViewModel, IAutoRecoveryGlobalSettings
    {
        public AutoRecoveryGlobalSettings(ILogger logger, IErrorSink errorSink, ISettingsMetadata metadata, ISettingsSource settingsSource)
            : base(logger, errorSink, metadata, settingsSource, true)
        {
        }

        [Setting(true)]
        public bool Enabled
        {
            get => (bool)GetValue();
            set => SetValue(value);
        }
    }

    public interface IAutoRecoverySettings
    {
        string Path { get; }
    }

    public sealed class AutoRecoverySettings : AutoSaveSettingsViewModel, IAutoRecoverySettings
    {
        public AutoRecoverySettings(ILogger logger, IErrorSink errorSink, ISettingsMetadata metadata, ISettingsSource settingsSource)
            : base(logger, errorSink, metadata, settingsSource, true)
        {
        }

        public string Path => (string)GetValue();
    }

    public interface IAutoRecoveryPersistence
    {
    }

    /// <summary>
    /// Where the recovery data of one activity would be written; the stand-in writes none.
    /// </summary>
    public sealed class AutoRecoveryPersistence : IAutoRecoveryPersistence
    {
        public AutoRecoveryPersistence(string name, ISettingsRepository settingsRepository)
        {
        }
    }

    /// <summary>
    /// Keeps the open items and their savers; the stand-in persists nothing.
    /// </summary>
    public sealed class AutoRecoveryImplementation : IAutoRecovery
    {
        private readonly Dictionary<object, IAutoSaver> m_items = new Dictionary<object, IAutoSaver>();

        public AutoRecoveryImplementation(string name, IAutoRecoveryPersistence persistence)
        {
        }

        public void DocumentOpened(object item, IAutoSaver saver) => m_items[item] = saver;

        public void DocumentChanged(object item, IAutoSaver saver) => m_items[item] = saver;

        public void DocumentClosed(object item) => m_items.Remove(item);

        public Task PersistAndFlush() => Task.CompletedTask;

        public void Clear() => m_items.Clear();

        public void Terminate()
        {
        }
    }

    public interface IAutoRecoveryManager
    {
        void Start();
    }

    /// <summary>
    /// At start the framework offers the activity what was saved for it; the stand-in saved
    /// nothing, so there is nothing to offer.
    /// </summary>
    public sealed class AutoRecoveryManager : IAutoRecoveryManager
    {
        public AutoRecoveryManager(IActivity activity, bool isPrimary, IAutoRecovery autoRecovery)
        {
        }

        public void Start()
        {
        }
    }
}
