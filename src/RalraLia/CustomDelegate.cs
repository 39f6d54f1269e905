namespace RalraLia
{
    public static class CustomDelegate
    {
        public delegate void void_None();

        /// <summary>
        /// A handler that may change the value it is given, e.g. a buff raising a damage or rate.
        /// </summary>
        public delegate void void_Ref<T>(ref T value);
    }
}
