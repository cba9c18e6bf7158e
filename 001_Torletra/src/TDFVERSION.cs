namespace Torletra
{
    public enum TDFVERSION
    {
        /// <summary>
        /// Unknown is 0, so a version that was never set reads as Unknown, not V1_0.
        /// </summary>
        Unknown,
        V1_0,
        V1_1
    }

    
} // End Namespace Torletra
