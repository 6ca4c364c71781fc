namespace Belnetor.Viewer.Modules.LibraryActivity
{
	/// <summary>
	/// The library panel's layout, kept between starts.
	/// </summary>
	public interface ILibraryActivityViewState
	{
		double FileWidth { get; set; }

		bool IsFileTreeCollapsed { get; set; }

		int SelectedTab { get; set; }

		bool IsAnalysisTreeCollapsed { get; set; }
	}
}
