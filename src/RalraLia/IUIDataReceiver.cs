using System.Collections.Generic;

namespace RalraLia
{
    /// <summary>
    /// Listens for UI data events; UIDataManager.OnDataUpdated calls OnUpdateUIData for every
    /// event name it registered with.
    /// </summary>
    public interface IUIDataReceiver
    {
        IEnumerable<string> GetUIDataEventNames();

        void OnUpdateUIData();
    }
}
