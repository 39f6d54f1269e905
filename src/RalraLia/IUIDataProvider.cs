namespace RalraLia
{
    /// <summary>
    /// Publishes UI data for the event names it lists; UIDataManager.OnUpdateRequest calls
    /// UpdateUIData for a pull.
    /// </summary>
    public interface IUIDataProvider
    {
        string[] EventSupportList { get; }

        void UpdateUIData(string eventName, object[] args = null);
    }
}
