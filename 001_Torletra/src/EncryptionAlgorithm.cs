namespace Torletra
{
    /// <summary>The payload cipher a TDF names in its EncryptionMethod.</summary>
    public enum EncryptionAlgorithm
    {
        Unknown,
        Aes256Cbc,
        Aes256Gcm
    }
}
