using System;
using System.Collections.Generic;

namespace QUADATO.Harness.Common.Persistence
{
    /// <summary>
    /// Takes the values of fields that older versions stored and that the class no longer has.
    /// </summary>
    public interface IVersionDeserializer
    {
        /// <summary>
        /// The type the stored value of the removed field is read as, or null when the field is not known.
        /// </summary>
        Type GetRemovedFieldType(string fieldName);

        /// <summary>
        /// Hands the read value of a removed field on; false when the field is not known.
        /// </summary>
        bool SetRemovedField(string fieldName, object value);
    }

    public interface IWithRemovedFields
    {
        IVersionDeserializer RemovedFieldHandler { get; }
    }

    public class RemovedFieldHandler : IVersionDeserializer
    {
        private readonly Dictionary<string, Tuple<Type, Action<object>, Func<object, object>>> _fields = new Dictionary<string, Tuple<Type, Action<object>, Func<object, object>>>();

        public void Add(string fieldName, Type type, Action<object> setter, Func<object, object> converter = null)
        {
            _fields[fieldName] = Tuple.Create(type, setter, converter);
        }

        public Type GetRemovedFieldType(string fieldName)
        {
            return _fields.TryGetValue(fieldName, out var field) ? field.Item1 : null;
        }

        public bool SetRemovedField(string fieldName, object value)
        {
            if (!_fields.TryGetValue(fieldName, out var field))
                return false;
            field.Item2(field.Item3 != null ? field.Item3(value) : value);
            return true;
        }
    }

    public static class RemovedFieldExtension
    {
        /// <summary>
        /// Records on the object's handler the setter that takes the value of a field that no longer exists;
        /// the converter, when given, turns the stored value into what the setter takes.
        /// </summary>
        public static void AddRemovedField(this IWithRemovedFields obj, string fieldName, Type type, Action<object> setter, Func<object, object> converter = null)
        {
            ((RemovedFieldHandler) obj.RemovedFieldHandler).Add(fieldName, type, setter, converter);
        }
    }
}
