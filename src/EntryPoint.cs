using System;
using Belnetor.Framework;

namespace Belnetor.Viewer;

/// <summary>
/// Defines an entry point for launching the application.
/// </summary>
public static class EntryPoint
{
    #region Methods

    /// <summary>
    /// WPF requires a single-threaded apartment. The application is created and run only through
    /// the single-instance entry point.
    /// </summary>
    [STAThread]
    public static void Main(string[] args)
    {
        SingleInstanceEntryPoint.Run<App>(args, app => { app.InitializeComponent(); app.Run(); });
    }

    #endregion
}
