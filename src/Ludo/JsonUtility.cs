/*
 * Two JSON libraries are used: LitJson reads replies into JsonData for field checks, and
 * Newtonsoft maps typed objects both ways through the shared settings with the engine-object
 * converter.
 */
using System;
using LitJson;
using Newtonsoft.Json;

namespace Ludo
{
    // JSON for requests, saved data and replies. Engine objects (sprites) are not data: they are written as null.
    public static class JsonUtility
    {
        private static readonly JsonSerializerSettings settings = new JsonSerializerSettings { Converters = { new EngineObjectConverter() } };

        public static JsonData ParseIntoJsonObject(string json)
        {
            return JsonMapper.ToObject(json);
        }

        public static T ParseIntoObject<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json, settings);
        }

        public static string ParseIntoString(object data)
        {
            return JsonConvert.SerializeObject(data, settings);
        }

        public static bool IsSuccess(JsonData jsonData)
        {
            // The success field is compared as text, so both the number 1 and the string "1" pass,
            // while true or 0 fail.
            return jsonData["success"].ToString() == "1";
        }

        private class EngineObjectConverter : JsonConverter
        {
            /// <summary>
            /// Matches UnityEngine.Object and every subclass, such as Sprite or Texture2D.
            /// </summary>
            public override bool CanConvert(Type objectType) => typeof(UnityEngine.Object).IsAssignableFrom(objectType);

            public override object ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                // Skip moves past the whole value, objects and arrays included, so reading carries
                // on at the next property.
                reader.Skip();
                return null;
            }

            public override void WriteJson(Newtonsoft.Json.JsonWriter writer, object value, JsonSerializer serializer) => writer.WriteNull();
        }
    }
}
