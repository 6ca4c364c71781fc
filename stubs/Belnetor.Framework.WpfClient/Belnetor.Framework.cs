// Stand-in for the framework's Belnetor.Framework namespace; not the real code.
using System;
using System.Windows;
using Belnetor.Framework.WpfClient.Controls;

namespace Belnetor.Framework
{
    public interface IResolver
    {
        T Resolve<T>();

        T Resolve<T>(string name);
    }

    public interface IApplicationInformation
    {
        string ClientApplicationVersion { get; }
    }

    /// <summary>
    /// Creates the application and hands it to the start delegate. A second instance simply starts.
    /// </summary>
    public static class SingleInstanceEntryPoint
    {
        public static void Run<TApplication>(string[] args, Action<TApplication> start)
            where TApplication : ClientApplication, new()
        {
            start(new TApplication());
        }
    }

    public static class ArgumentNullExceptionEx
    {
        public static void ThrowIfNull(object value, string name)
        {
            ArgumentNullException.ThrowIfNull(value, name);
        }
    }
}
