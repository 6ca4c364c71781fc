// Stand-in for the framework's Belnetor.Framework.WpfClient.Modules.Binder namespace; not the real code.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Belnetor.Framework.Common;
using Belnetor.Framework.WpfClient.Activities;
using Belnetor.Framework.WpfClient.Documents;
using Prism.Ioc;
using Prism.Modularity;

namespace Belnetor.Framework.WpfClient.Modules.Binder
{
    /// <summary>
    /// How an application shows the binder window.
    /// </summary>
    public interface IBinderWindowConfiguration
    {
    }

    /// <summary>
    /// Claims the links to presentation binders (.mbndp) and shows each in the binder window. That
    /// window is host UI: the stand-in's window shows only the file's name.
    /// </summary>
    public sealed class BinderModule : IModule, ILinkTarget
    {
        private readonly IActivityRegister m_activityRegister;

        public BinderModule(IActivityRegister activityRegister)
        {
            m_activityRegister = activityRegister;
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
        }

        public void OnInitialized(IContainerProvider containerProvider)
        {
            m_activityRegister.RegisterLinkTarget(this);
        }

        public Task<IReadOnlyCollection<Mri>> OpenActionLinks(IReadOnlyCollection<Mri> links)
        {
            return Task.FromResult<IReadOnlyCollection<Mri>>(Array.Empty<Mri>());
        }

        public Task<IReadOnlyCollection<Mri>> OpenFileLinks(IReadOnlyCollection<Mri> links, CancellationToken cancellationToken)
        {
            var binders = links.Where(link => string.Equals(link.FileExtension, ".mbndp", StringComparison.OrdinalIgnoreCase)).ToList();
            binders.ForEach(binder => new Window { Title = binder.FileName, Owner = Application.Current.MainWindow }.Show());
            return Task.FromResult<IReadOnlyCollection<Mri>>(binders);
        }

        public CancelResult Closing(CloseMode mode)
        {
            return CancelResult.None;
        }
    }
}
