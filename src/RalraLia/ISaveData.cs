namespace RalraLia
{
    /// <summary>
    /// A block of save data kept by SaveGameManager under the key it registers with.
    /// </summary>
    public interface ISaveData
    {
        /// <summary>
        /// The object written as JSON (JsonUtility rules).
        /// </summary>
        object GetData();

        /// <summary>
        /// Receives the saved JSON, or string.Empty when nothing was saved under the key yet.
        /// </summary>
        void SetData(string data);
    }
}
