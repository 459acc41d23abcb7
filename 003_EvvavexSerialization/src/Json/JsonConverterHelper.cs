/*
 * Reads JSON into an object whose properties may name nested paths. CanConvert accepts a type only
 * when that type carries a [JsonConverter] attribute naming this exact converter class. ReadJson
 * creates the instance with its parameterless constructor, loads the whole JSON object, then fills
 * each public property declared on the type itself from a slash-separated path, matching names
 * case-insensitively.
 */
#region

using System;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

#endregion

namespace Evvavex.Serialization.Json
{
    public class JsonConverterHelper : JsonConverter
    {
        /// <summary>
        ///     判断是否被使用类型绑定
        /// </summary>
        public override bool CanConvert(Type objectType)
        {
            // With inherit set to true, an attribute declared on a base type also counts.
            return objectType.GetCustomAttributes(true)
                .OfType<JsonConverterAttribute>()
                .Any(attribute => attribute.ConverterType == GetType());
        }


        /// <summary>
        ///     反序列化
        /// </summary>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            object objectValue = Activator.CreateInstance(objectType);
            JObject jsonObject = JObject.Load(reader);

            // DeclaredOnly means properties inherited from a base class are not filled.
            PropertyInfo[] propertyInfoList = objectValue.GetType().GetProperties(BindingFlags.Instance | BindingFlags.DeclaredOnly | BindingFlags.Public);

            foreach (PropertyInfo propertyInfo in propertyInfoList)
            {
                object jsonPropertyAttribute = propertyInfo.GetCustomAttributes(false).FirstOrDefault(attribute => attribute is JsonPropertyAttribute);
                // Without [JsonProperty] the property's own name is the path; a [JsonProperty]
                // given no name yields null here, so that property is skipped.
                string jsonPropertyName = jsonPropertyAttribute != null ? ((JsonPropertyAttribute) jsonPropertyAttribute).PropertyName : propertyInfo.Name;
                if (string.IsNullOrEmpty(jsonPropertyName))
                {
                    continue;
                }

                // For example the path "data/user/name" reads {"Data":{"User":{"name":"x"}}} as
                // "x", since each segment is looked up ignoring case.
                string[] propertyNameChain = jsonPropertyName.Split('/');
                object value = null;
                JToken jToken = null;

                for (int i = 0; i < propertyNameChain.Length; i++)
                {
                    string name = propertyNameChain[i];
                    bool isLastName = i == propertyNameChain.Length - 1;

                    // The first segment is read from the root; later ones only from a token that
                    // is a JObject, otherwise the lookup yields null and the walk stops.
                    jToken = jToken == null
                        ? jsonObject.GetValue(name, StringComparison.OrdinalIgnoreCase)
                        : (jToken as JObject)?.GetValue(name, StringComparison.OrdinalIgnoreCase);
                    if (jToken == null)
                    {
                        break;
                    }

                    // Only the last segment is converted; an object met midway is descended into,
                    // and a value or array met midway ends the walk with no value.
                    if (isLastName)
                    {
                        value = jToken.ToObject(propertyInfo.PropertyType, serializer);
                    }
                }

                // A missing path, or a last token that converts to null, leaves whatever value the
                // constructor set.
                if (value == null)
                {
                    continue;
                }

                propertyInfo.SetValue(objectValue, value);
            }

            return objectValue;
        }


        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
        }
    }
}
