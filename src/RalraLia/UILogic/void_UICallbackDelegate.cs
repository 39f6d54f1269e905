namespace RalraLia.UILogic
{
    /// <summary>
    /// Callback a provider puts into UI data; UICommandRunCallBackDelegate calls it with the node's
    /// GameObject first, then the command's literal strings, then the looked-up values.
    /// </summary>
    public delegate void void_UICallbackDelegate(object[] args);
}
