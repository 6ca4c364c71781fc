// Stand-in for the framework's Belnetor.Framework.WpfClient.Modules.DocumentBrowser.Views namespace; not the real code.
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using Belnetor.Framework.WpfClient.Modules.DocumentBrowser.ViewModels;

namespace Belnetor.Framework.WpfClient.Modules.DocumentBrowser.Views
{
    /// <summary>
    /// The roots above the shown folder and its items. Selecting a folder shows it; selecting a file
    /// previews it through CommonCommands.OpenPreview, and a double click or Enter opens it.
    /// </summary>
    public sealed class DocumentBrowserView : UserControl, IView<DocumentBrowserViewModel>
    {
        private readonly ListBox m_items = new ListBox { DisplayMemberPath = nameof(DocumentBrowserItemViewModel.Name) };

        public DocumentBrowserView()
        {
            var roots = new ListBox { DisplayMemberPath = nameof(DocumentBrowserItemViewModel.Name) };
            roots.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(nameof(DocumentBrowserViewModel.Roots)));
            roots.SetBinding(Selector.SelectedItemProperty, new Binding(nameof(DocumentBrowserViewModel.SelectedRoot)));

            var folder = new TextBlock();
            folder.SetBinding(TextBlock.TextProperty, new Binding(nameof(DocumentBrowserViewModel.Folder)));

            m_items.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(nameof(DocumentBrowserViewModel.Items)));
            m_items.SetBinding(Selector.SelectedItemProperty, new Binding(nameof(DocumentBrowserViewModel.SelectedItem)) { Mode = BindingMode.OneWay });
            m_items.SelectionChanged += (_, _) => ShowSelectedItem();
            m_items.MouseDoubleClick += (_, _) => OpenSelectedFile();
            // The first click of a double click on a folder has shown its items already; the second
            // must not select the item that now lies under the mouse.
            m_items.PreviewMouseLeftButtonDown += (_, e) => e.Handled = e.ClickCount == 2;
            m_items.PreviewKeyDown += (_, e) =>
            {
                if (e.Key == Key.Enter)
                {
                    OpenSelectedFile();
                }
            };

            var panel = new DockPanel();
            DockPanel.SetDock(roots, Dock.Top);
            DockPanel.SetDock(folder, Dock.Top);
            panel.Children.Add(roots);
            panel.Children.Add(folder);
            panel.Children.Add(m_items);
            Content = panel;
        }

        public DocumentBrowserViewModel Model
        {
            get => DataContext as DocumentBrowserViewModel;
            set => DataContext = value;
        }

        private void ShowSelectedItem()
        {
            if (m_items.SelectedItem is not DocumentBrowserItemViewModel item)
            {
                return;
            }

            if (item.IsFolder)
            {
                Model.ShowFolder(item.Path);
            }
            else
            {
                CommonCommands.OpenPreview.Execute(item.Path, m_items);
            }
        }

        private void OpenSelectedFile()
        {
            if (m_items.SelectedItem is DocumentBrowserItemViewModel { IsFolder: false } file)
            {
                Model.Open(file.Path);
            }
        }
    }
}
