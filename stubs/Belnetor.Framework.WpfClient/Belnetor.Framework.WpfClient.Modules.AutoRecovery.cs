// Stand-in for the framework's Belnetor.Framework.WpfClient.Modules.AutoRecovery namespace; not the real code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using Belnetor.Framework.Common;
using Belnetor.Framework.Common.Extensions;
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
        public bool Enabled => (bool)GetValue();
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
        void Save(IEnumerable<XDocument> documents);

        XDocument[] Load();

        void Clear();
    }

    /// <summary>
    /// Keeps the recovery data of one activity as files in the folder of its setting's Path.
    /// </summary>
    public sealed class AutoRecoveryPersistence : IAutoRecoveryPersistence
    {
        private readonly string m_folder;

        public AutoRecoveryPersistence(string name, ISettingsRepository settingsRepository)
        {
            m_folder = settingsRepository.Load<IAutoRecoverySettings>(name).Result.Path
                                         .Replace("${LocalApplicationData}", Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData))
                                         .Replace('\\', Path.DirectorySeparatorChar);
        }

        public void Save(IEnumerable<XDocument> documents)
        {
            Clear();
            Directory.CreateDirectory(m_folder);
            var index = 0;
            foreach (var document in documents)
            {
                document.Save(Path.Combine(m_folder, $"{index++}.xml"));
            }
        }

        public XDocument[] Load()
        {
            return Directory.Exists(m_folder) ? Directory.GetFiles(m_folder, "*.xml").Select(XDocument.Load).ToArray() : Array.Empty<XDocument>();
        }

        public void Clear()
        {
            if (Directory.Exists(m_folder))
            {
                Directory.GetFiles(m_folder, "*.xml").ForEach(File.Delete);
            }
        }
    }

    /// <summary>
    /// Keeps the open items and their savers, and persists one saved document a saver. After
    /// Terminate it ignores further calls, so that closing the documents at the end keeps what was
    /// saved.
    /// </summary>
    public sealed class AutoRecoveryImplementation : IAutoRecovery
    {
        private readonly Dictionary<object, IAutoSaver> m_items = new Dictionary<object, IAutoSaver>();
        private readonly IAutoRecoveryPersistence m_persistence;
        private bool m_terminated;

        public AutoRecoveryImplementation(string name, IAutoRecoveryPersistence persistence)
        {
            m_persistence = persistence;
        }

        public void DocumentOpened(object item, IAutoSaver saver) => DocumentChanged(item, saver);

        public void DocumentChanged(object item, IAutoSaver saver)
        {
            if (!m_terminated)
            {
                m_items[item] = saver;
            }
        }

        public void DocumentClosed(object item)
        {
            if (!m_terminated)
            {
                m_items.Remove(item);
            }
        }

        public Task PersistAndFlush()
        {
            if (!m_terminated)
            {
                m_persistence.Save(m_items.Values.Select(saver => saver.Generate()).ToList());
            }
            return Task.CompletedTask;
        }

        public void Clear()
        {
            if (!m_terminated)
            {
                m_items.Clear();
                m_persistence.Clear();
            }
        }

        public void Terminate()
        {
            m_terminated = true;
        }
    }

    public interface IAutoRecoveryManager
    {
        void Start();
    }

    /// <summary>
    /// At start it offers the activity what was saved for it.
    /// </summary>
    public sealed class AutoRecoveryManager : IAutoRecoveryManager
    {
        private readonly IActivity m_activity;
        private readonly IAutoRecoveryPersistence m_persistence;

        public AutoRecoveryManager(IActivity activity, bool isPrimary, IAutoRecoveryPersistence persistence)
        {
            m_activity = activity;
            m_persistence = persistence;
        }

        public void Start()
        {
            var documents = m_persistence.Load();
            if (documents.Length > 0 && m_activity is IAutoSaveUser autoSaveUser)
            {
                autoSaveUser.OpenAutoSave(documents);
            }
        }
    }
}
