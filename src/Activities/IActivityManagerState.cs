namespace Belnetor.Viewer.Activities
{
    /// <summary>
    /// The state that the activity manager keeps between starts.
    /// </summary>
    public interface IActivityManagerState
    {
        string CurrentActivity { get; set; }
    }
}
