// Stand-in for the framework's Belnetor.Framework.WpfClient.Controls namespace; not the real code.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Belnetor.Framework.Common;
using Belnetor.Framework.Common.Logging;
using Belnetor.Framework.Services.Events;
using Belnetor.Framework.WpfClient.ClientCommon;
using Belnetor.Framework.WpfClient.ShellApplication;
using Belnetor.Framework.WpfClient.ViewModels;

namespace Belnetor.Framework.WpfClient.Controls
{
    /// <summary>
    /// On startup it runs the bootstrapper made from the command line, then hands the command
    /// line's links to the shell.
    /// </summary>
    public abstract class ClientApplication : Application
    {
        /// <summary>
        /// Raised when Windows asks whether the session may end; setting Cancel vetoes it.
        /// </summary>
        public event EventHandler<CancelEventArgs> QueryEndSession;

        /// <summary>
        /// Raised when the session ends.
        /// </summary>
        public event EventHandler EndSession;

        protected IResolver Resolver { get; private set; }

        protected override void OnSessionEnding(SessionEndingCancelEventArgs e)
        {
            base.OnSessionEnding(e);
            var query = new CancelEventArgs();
            QueryEndSession?.Invoke(this, query);
            e.Cancel = query.Cancel;
            if (!e.Cancel)
            {
                EndSession?.Invoke(this, EventArgs.Empty);
            }
        }

        protected abstract IClientBootstrapper CreateBootstrapper(CommandLineHandler commandLineHandler);

        protected abstract void OpenShell(IReadOnlyCollection<Mri> links);

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            var commandLineHandler = new CommandLineHandler(e.Args);
            var bootstrapper = CreateBootstrapper(commandLineHandler);
            bootstrapper.Run();
            Resolver = bootstrapper.Resolver;
            if (commandLineHandler.Links.Any())
            {
                OpenShell(commandLineHandler.Links);
            }
        }

        /// <summary>
        /// Opens the links of a later start's command line.
        /// </summary>
        internal void OpenLinks(string[] args)
        {
            var commandLineHandler = new CommandLineHandler(args);
            if (commandLineHandler.Links.Any())
            {
                OpenShell(commandLineHandler.Links);
            }
        }
    }

    /// <summary>
    /// The shell window: its model is its data context, it hands routed commands, dropped files and
    /// closing to the model, and it holds the shell's own command handlers.
    /// </summary>
    public abstract class ClientShellWindow<TModel, TView> : Window
        where TModel : ClientShellViewModel<TView>
        where TView : class
    {
        protected ClientShellWindow(ILogger logger, IEventAgency eventAgency, IResetManager resetManager)
        {
            ResetManager = resetManager;
            AddHandler(CommandManager.PreviewExecutedEvent, new ExecutedRoutedEventHandler((_, e) => { if (IsModelReady) Model.PreviewExecute(e); }));
            AddHandler(CommandManager.ExecutedEvent, new ExecutedRoutedEventHandler((_, e) => { if (IsModelReady) Model.Execute(e); }));
            AddHandler(CommandManager.CanExecuteEvent, new CanExecuteRoutedEventHandler((_, e) => { if (IsModelReady) Model.CanExecute(e); }));
            // A key gesture matches only a command bound on the route; these bindings have no
            // handlers, so the command still reaches the model.
            foreach (var command in new[] { ApplicationCommands.Help, ApplicationCommands.Open, ApplicationCommands.Undo, ApplicationCommands.Redo })
            {
                CommandBindings.Add(new CommandBinding(command));
            }
            AllowDrop = true;
            Drop += (_, e) => { if (IsModelReady && e.Data.GetData(DataFormats.FileDrop) is string[] files) Model.Open(files); };
        }

        protected IResetManager ResetManager { get; }

        /// <summary>
        /// Routed commands and dropped files reach the model once the start has completed.
        /// </summary>
        private bool IsModelReady => Model != null && ResetManager.IsInitializationCompleted;

        public TModel Model
        {
            get => DataContext as TModel;
            set => DataContext = value;
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            Model?.OnClosing(e);
        }

        protected void HandleClose(object sender, ExecutedRoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Writes the focused text box's text to its binding source.
        /// </summary>
        protected void UpdateSourceText(object sender, ExecutedRoutedEventArgs e)
        {
            (Keyboard.FocusedElement as TextBox)?.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();
        }

        /// <summary>
        /// Saves a picture of the window in the temporary folder.
        /// </summary>
        protected void SaveScreenshot(object sender, ExecutedRoutedEventArgs e)
        {
            var bitmap = new RenderTargetBitmap((int)ActualWidth, (int)ActualHeight, 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(this);
            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bitmap));
            using var stream = File.Create(Path.Combine(Path.GetTempPath(), "Screenshot.png"));
            encoder.Save(stream);
        }

        /// <summary>
        /// The framework's debug menu is not part of the stand-in.
        /// </summary>
        protected void ShowDebugMenu()
        {
        }
    }

    public class TreeListView : TreeView
    {
    }

    /// <summary>
    /// Shows its model as its content, so the data template for the model's type draws it.
    /// </summary>
    public class GenericView<T> : ContentControl, IView<T>
        where T : class
    {
        public T Model
        {
            get => DataContext as T;
            set
            {
                DataContext = value;
                Content = value;
            }
        }
    }

    public static class ShellCommands
    {
        public static readonly RoutedCommand UpdateSourceText = Create(nameof(UpdateSourceText), Key.U);
        public static readonly RoutedCommand SpecialDebugAction = Create(nameof(SpecialDebugAction), Key.D);
        public static readonly RoutedCommand SaveScreenshot = Create(nameof(SaveScreenshot), Key.S);

        /// <summary>
        /// A shell command on Ctrl+Shift+Alt with the key.
        /// </summary>
        private static RoutedCommand Create(string name, Key key)
        {
            return new RoutedCommand(name, typeof(ShellCommands),
                new InputGestureCollection { new KeyGesture(key, ModifierKeys.Control | ModifierKeys.Shift | ModifierKeys.Alt) });
        }
    }

    public interface IModalDialogHost
    {
        /// <summary>
        /// Brings an open modal dialog to the front, if there is one.
        /// </summary>
        void ActivateIfAny();
    }

    internal sealed class ModalDialogHost : IModalDialogHost
    {
        public void ActivateIfAny()
        {
            Application.Current.Windows.OfType<Window>().FirstOrDefault(w => w.IsVisible && w.Owner != null)?.Activate();
        }
    }

    public sealed class EditRulesDialog : Window, IDialogView<EditRulesDialogViewModel>
    {
    }
}
