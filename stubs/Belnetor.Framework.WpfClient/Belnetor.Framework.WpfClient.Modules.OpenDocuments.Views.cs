// Stand-in for the framework's Belnetor.Framework.WpfClient.Modules.OpenDocuments.Views namespace; not the real code.
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Belnetor.Framework.WpfClient.Modules.OpenDocuments.ViewModels;

namespace Belnetor.Framework.WpfClient.Modules.OpenDocuments.Views
{
    /// <summary>
    /// The open documents by name, with buttons that close the selected document and close all
    /// documents but the selected ones, through the routed commands.
    /// </summary>
    public sealed class OpenDocumentsView : UserControl, IView<OpenDocumentsViewModel>
    {
        public OpenDocumentsView()
        {
            var list = new ListBox { SelectionMode = SelectionMode.Extended, DisplayMemberPath = "Document.Name" };
            list.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(nameof(OpenDocumentsViewModel.Items)));
            list.SelectionChanged += (_, e) =>
            {
                foreach (OpenDocumentItemViewModel item in e.RemovedItems)
                {
                    Model.SelectedItems.Remove(item);
                }
                foreach (OpenDocumentItemViewModel item in e.AddedItems)
                {
                    Model.SelectedItems.Add(item);
                }
            };

            var close = new Button { Content = "Close", Command = CommonCommands.CloseDocument };
            close.SetBinding(ButtonBase.CommandParameterProperty, new Binding("SelectedItem.Document") { Source = list });

            var closeOthers = new Button { Content = "Close all others", Command = CommonCommands.CloseAllDocuments };
            closeOthers.SetBinding(ButtonBase.CommandParameterProperty, new Binding(nameof(OpenDocumentsViewModel.SelectedItems)));

            var buttons = new StackPanel { Orientation = Orientation.Horizontal };
            buttons.Children.Add(close);
            buttons.Children.Add(closeOthers);

            var panel = new DockPanel();
            DockPanel.SetDock(buttons, Dock.Bottom);
            panel.Children.Add(buttons);
            panel.Children.Add(list);
            Content = panel;
        }

        public OpenDocumentsViewModel Model
        {
            get => DataContext as OpenDocumentsViewModel;
            set => DataContext = value;
        }
    }
}
