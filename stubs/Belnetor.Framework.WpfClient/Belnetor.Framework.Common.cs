// Stand-in for the framework's Belnetor.Framework.Common namespace; not the real code.
using System;
using System.Linq;
using System.Windows;

namespace Belnetor.Framework.Common
{
    /// <summary>
    /// A resource identifier: a URI such as quanovel://store/folder/file.mbnd?presentation=id, or a
    /// local file path. Two identifiers are equal when their text is equal.
    /// </summary>
    public sealed class Mri : IEquatable<Mri>
    {
        private readonly string m_value;

        public Mri(string value)
        {
            m_value = value;
        }

        private int QueryStart => m_value.IndexOf('?');

        private string PathPart => QueryStart < 0 ? m_value : m_value.Substring(0, QueryStart);

        private string Query => QueryStart < 0 ? string.Empty : m_value.Substring(QueryStart + 1);

        public bool IsLocal => !m_value.Contains("://");

        public string FileName => PathPart.TrimEnd('/', '\\').Split('/', '\\').Last();

        public string FileNameWithoutExtension => System.IO.Path.GetFileNameWithoutExtension(FileName);

        public string FileExtension => System.IO.Path.GetExtension(FileName);

        public Guid? PresentationId => Guid.TryParse(QueryValue("presentation"), out var id) ? id : null;

        public string HistoryId => QueryValue("history");

        private string QueryValue(string key)
        {
            return Query.Split('&')
                        .Select(pair => pair.Split('=', 2))
                        .Where(pair => pair.Length == 2 && pair[0] == key)
                        .Select(pair => Uri.UnescapeDataString(pair[1]))
                        .FirstOrDefault();
        }

        public Mri WithoutQuery()
        {
            return QueryStart < 0 ? this : new Mri(PathPart);
        }

        public Mri ParentPath()
        {
            var path = PathPart.TrimEnd('/', '\\');
            var end = path.LastIndexOfAny(new[] { '/', '\\' });
            return end < 0 ? null : new Mri(path.Substring(0, end + 1));
        }

        public bool IsParentOfOrSame(Mri other)
        {
            var parent = PathPart.TrimEnd('/', '\\');
            var child = other.PathPart;
            return child.TrimEnd('/', '\\') == parent
                || (child.StartsWith(parent, StringComparison.Ordinal) && "/\\".Contains(child[parent.Length]));
        }

        public bool Equals(Mri other)
        {
            return other is not null && m_value == other.m_value;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as Mri);
        }

        public override int GetHashCode()
        {
            return m_value.GetHashCode();
        }

        public override string ToString()
        {
            return m_value;
        }
    }

    public interface IErrorSink
    {
        void ReportError(Exception exception, string format = null, params object[] args);

        void ReportUserError(Exception exception, string format, params object[] args);

        void ReportUserError(string format, params object[] args);

        void ReportWarning(string message);

        void ReportFileError(Exception exception);
    }

    /// <summary>
    /// A link to a file that may be pinned in a recent files list.
    /// </summary>
    public sealed class PinnableMri
    {
        public PinnableMri(Mri mri)
        {
            Mri = mri;
        }

        public Mri Mri { get; }
    }

    /// <summary>
    /// An error the user caused and can mend, reported without technical detail.
    /// </summary>
    public class UserErrorException : Exception
    {
    }

    /// <summary>
    /// Writes each report to the log, and shows errors to the user in a message box.
    /// </summary>
    internal sealed class ErrorSink : IErrorSink
    {
        private readonly Logging.ILogger m_logger;

        public ErrorSink(Logging.ILogger logger)
        {
            m_logger = logger;
        }

        public void ReportError(Exception exception, string format = null, params object[] args)
        {
            Show(exception, format == null ? exception.Message : string.Format(format, args));
        }

        public void ReportUserError(Exception exception, string format, params object[] args)
        {
            Show(exception, string.Format(format, args));
        }

        public void ReportUserError(string format, params object[] args)
        {
            Show(null, string.Format(format, args));
        }

        public void ReportWarning(string message)
        {
            m_logger.LogInfo(message);
        }

        public void ReportFileError(Exception exception)
        {
            Show(exception, exception.Message);
        }

        private void Show(Exception exception, string message)
        {
            m_logger.LogError(exception, message);
            Application.Current.Dispatcher.Invoke(() => MessageBox.Show(message, string.Empty, MessageBoxButton.OK, MessageBoxImage.Error));
        }
    }
}
