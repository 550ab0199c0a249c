/*
 * Provides extension methods for deep cloning, lenient type conversion, default values, copying
 * properties into a derived type and reading the property named in a lambda. The public GetValue,
 * TryGetValue and GetConvertedValue methods all route through the private CastToType, and each
 * turns its exceptions into a default result instead of throwing. DeepClone copies by serializing
 * and then deserializing through an in-memory stream.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;

namespace Sellerix.ObjectExtensions
{
    public static class ObjectExtensions
    {
        public static T DeepClone<T>(this T source)
            where T : class
        {
            if (source == null) return null;
            // The check uses the static type argument T, not the runtime type of source.
            if (!typeof(T).IsSerializable) throw new ArgumentException("The type must be serializable.", nameof(source));
            using (var stream = new MemoryStream())
            {
                var formatter = new BinaryFormatter();
                formatter.Serialize(stream, source);
                // Serialize leaves the stream position at the end, so without rewinding
                // Deserialize would start reading past the data.
                stream.Seek(0, SeekOrigin.Begin);
                return (T)formatter.Deserialize(stream);
            }
        }

        public static T GetValue<T>(this object value)
        {
            return value.GetValue(default(T));
        }

        /// <summary>
        ///     Gets the value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="default">The default value.</param>
        public static T GetValue<T>(this object value, T @default)
        {
            try
            {
                // Any exception from the conversion is swallowed, so an unconvertible value yields
                // the supplied default rather than an error.
                return value == null ? @default : value.CastToType<T>();
            }
            catch (Exception)
            {
                return @default;
            }
        }

        public static object GetConvertedValue(this object value, Type type)
        {
            try
            {
                return value.CastToType(type);
            }
            catch (Exception)
            {
                // A null value also ends here, because GetType on null throws inside CastToType;
                // for typeof(int) the result is a boxed 0.
                return type.GetDefaultValue();
            }
        }

        public static object GetDefaultValue(this Type type)
        {
            // Builds and compiles a lambda on each call that returns default(type) boxed as
            // object, giving null for reference types and zero-filled values for value types.
            return Expression.Lambda<Func<object>>(
                Expression.Convert(
                    Expression.Default(type),
                    typeof(object)
                )
            ).Compile()();
        }

        public static bool TryGetValue<T>(this object value, out T typeValue)
        {
            try
            {
                // A null input counts as success, returning true with default(T).
                typeValue = value != null ? value.CastToType<T>() : default(T);
                return true;
            }
            catch (Exception)
            {
                typeValue = default(T);
                return false;
            }
        }

        private static T CastToType<T>(this object value)
        {
            return (T)value.CastToType(typeof(T));
        }

        private static object CastToType(this object value, Type outputType)
        {
            var valueType = value.GetType();
            var valueTypeConverter = TypeDescriptor.GetConverter(valueType);
            var outputTypeConverter = TypeDescriptor.GetConverter(outputType);
            #region Convert by TypeConverter
            // Tries the source type's converter first, then the target type's converter, and uses
            // Convert.ChangeType only if neither converter claims the pair.
            if (valueTypeConverter.CanConvertTo(outputType)) return valueTypeConverter.ConvertTo(value, outputType);
            if (outputTypeConverter.CanConvertFrom(valueType)) return outputTypeConverter.ConvertFrom(value);
            #endregion
            // Convert.ChangeType does not accept Nullable types, so for int? the conversion
            // targets int and the result is boxed back.
            var underlyingType = Nullable.GetUnderlyingType(outputType);
            var convertType = underlyingType ?? outputType;

            return Convert.ChangeType(value, convertType);
        }

        public static T Construct<TF, T>(this TF @base)
            where T : TF, new()
        {
            T instance = new T();
            foreach (var pi in typeof (TF).GetProperties())
            {
                // The lookup matches both name and exact property type, so a same-named property
                // of another type on T is skipped.
                PropertyInfo piInstance = typeof(T).GetProperty(pi.Name, pi.PropertyType);
                if (piInstance != null && piInstance.GetSetMethod() != null && pi.GetIndexParameters().Length == 0 && piInstance.GetIndexParameters().Length == 0)
                {
                    piInstance.SetValue(instance, pi.GetValue(@base, null), null);
                }
            }
            return instance;
        }

        public static PropertyInfo GetProperty<T>(this Expression<Func<T, object>> selector)
        {
            Expression body = selector;
            if (body is LambdaExpression)
            {
                body = ((LambdaExpression)body).Body;
            }
            switch (body.NodeType)
            {
                case ExpressionType.MemberAccess:
                    return (PropertyInfo)((MemberExpression)body).Member;
                // A value-typed property such as x => x.Id with an int Id is boxed to object, so
                // the body is a Convert node wrapping the member access.
                case ExpressionType.Convert:
                    var operand = ((UnaryExpression)body).Operand as MemberExpression;
                    if (operand != null)
                    {
                        return (PropertyInfo)operand.Member;
                    }
                    throw new ArgumentException();
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

    }
}
