// Stand-in for the framework's Belnetor.Framework namespace; not the real code.
using System;
using System.IO;
using System.IO.Pipes;
using System.Threading;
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
    /// One application runs at a time: the first start holds a mutex named after the application
    /// type and listens on a pipe of that name; a later start sends its arguments there and ends.
    /// </summary>
    public static class SingleInstanceEntryPoint
    {
        public static void Run<TApplication>(string[] args, Action<TApplication> start)
            where TApplication : ClientApplication, new()
        {
            var name = typeof(TApplication).FullName;
            using var mutex = new Mutex(true, name, out var isFirst);
            if (!isFirst)
            {
                using var client = new NamedPipeClientStream(".", name, PipeDirection.Out);
                client.Connect();
                using var writer = new StreamWriter(client);
                writer.Write(string.Join("\n", args));
                return;
            }
            var application = new TApplication();
            Listen(name, application);
            start(application);
        }

        private static async void Listen(string name, ClientApplication application)
        {
            while (true)
            {
                using var server = new NamedPipeServerStream(name, PipeDirection.In, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous);
                await server.WaitForConnectionAsync().ConfigureAwait(false);
                var args = (await new StreamReader(server).ReadToEndAsync().ConfigureAwait(false)).Split('\n', StringSplitOptions.RemoveEmptyEntries);
                _ = application.Dispatcher.InvokeAsync(() => application.OpenLinks(args));
            }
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
