namespace Modulus96.Instrument
{
    ///<summary>
    ///What we obtain after a run will be in a line containing these data.
    ///</summary>
    public struct ReadResult
    {
        /// <summary>
        /// One record holds a single reading for one well.
        /// </summary>
        public float ReadValue;
        public Device ReadDevice;
        public int WellID;
        public int ReadIndex;
        public int Error;
    }

}
