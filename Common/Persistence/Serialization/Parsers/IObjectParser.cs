namespace QUADATO.Harness.Common.Persistence.Serialization.Parsers
{
    /// <summary>
    /// Turns instances of one type into text or bytes and back.
    /// </summary>
    public interface IObjectParser
    {
        string GetParsableText(object instance);
        object ParseObject(string data);
        byte[] GetBinaryData(object instance);
        object DecodeObject(byte[] data);
    }
}
