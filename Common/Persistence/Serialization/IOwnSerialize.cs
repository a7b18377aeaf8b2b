namespace QUADATO.Harness.Common.Persistence.Serialization
{
    /// <summary>
    /// A type that writes and reads its own binary form.
    /// </summary>
    public interface IOwnSerialize
    {
        byte[] BinSer();
        void BinDeser(byte[] data);
    }
}
