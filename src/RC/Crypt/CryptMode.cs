namespace RC.Crypt
{
    /// <summary>
    /// Direction of a CryptStream: Crypt writes, Decrypt reads.
    /// </summary>
    public enum CryptMode
    {
        Crypt,
        Decrypt
    }
}
