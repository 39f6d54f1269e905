// Stand-in for spacepuppy's com.spacepuppy.Collections.SerializableDictionaryBase: headless stand-in written for this project, not spacepuppy's code.
using System;
using System.Collections.Generic;

namespace com.spacepuppy.Collections
{
    /// <summary>
    /// A dictionary that saves with its owner: a Dictionary, so JsonUtility (Newtonsoft underneath) writes it as a
    /// JSON object of key/value pairs and reads it back into the same subclass.
    /// </summary>
    [Serializable]
    public class SerializableDictionaryBase<TKey, TValue> : Dictionary<TKey, TValue>
    {
    }
}
