namespace QUADATO.Harness.Common.Persistence
{
    /// <summary>
    /// Hooks that the calling program's serializer calls around writing and reading an object.
    /// </summary>
    public interface ICustomSerializable
    {
        void BeforeSerialize();
        void AfterSerialize();
        void BeforeDeserialize();
        void AfterDeserialize();
        bool ShouldSerialize(string fieldName);
    }
}
