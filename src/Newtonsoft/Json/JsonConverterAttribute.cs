/*
 * Names the JsonConverter type to use for a type, member or parameter. CreateJsonConverterInstance
 * builds that converter with its parameterless constructor.
 */
using System;
using System.Globalization;
using Newtonsoft.Json.Utilities;

namespace Newtonsoft.Json
{
    /// <summary>
    /// AllowMultiple is false, so each target can carry at most one converter.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Enum | AttributeTargets.Struct | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Interface | AttributeTargets.Parameter, AllowMultiple = false)]
    public sealed class JsonConverterAttribute : Attribute
    {
        private readonly Type _converterType;

        public JsonConverterAttribute(Type converterType)
        {
            // A null type is rejected here, so ConverterType is never null.
            if (converterType == null)
                throw new ArgumentNullException(nameof(converterType));

            _converterType = converterType;
        }

        public Type ConverterType => _converterType;

        internal static JsonConverter CreateJsonConverterInstance(Type converterType)
        {
            try
            {
                return (JsonConverter)Activator.CreateInstance(converterType);
            }
            catch (Exception ex)
            {
                // Any failure, such as a type that is not a JsonConverter or has no parameterless
                // constructor, is rethrown as a general Exception that names the type and keeps
                // the original as the inner exception.
                throw new Exception("Error creating {0}".FormatWith(CultureInfo.InvariantCulture, converterType), ex);
            }
        }
    }
}
