using System;

namespace QUADATO.Harness.Common.Persistence
{
    /// <summary>
    /// The name under which the calling program's serializer stores a field or property.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class SerializedAttribute : Attribute
    {
        public SerializedAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    /// <summary>
    /// The name under which the calling program's serializer stores a class or struct.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
    public class SerializedClassAttribute : Attribute
    {
        public SerializedClassAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
