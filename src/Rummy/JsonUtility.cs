/*
 * Extension helpers that move JSON between strings, typed objects and LitJson data, and read
 * common fields of server replies. Typed objects are serialized and deserialized through
 * Newtonsoft, while the reply checks work on LitJson JsonData. Each reply reader accepts either an
 * object or an array, and for an array it looks only at the first element.
 */
using LitJson;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Text.RegularExpressions;



namespace Rummy
{
    public static class JsonUtility
    {
        #region Methods

        public static T ParseIntoObject<T>(this string jsonData)
        {
            return JsonConvert.DeserializeObject<T>(jsonData);
        }

        public static string ParseIntoString(this object jsonObject)
        {
            return JsonConvert.SerializeObject(jsonObject);
        }

        public static JsonData ParseIntoJsonObject(this string jsonString)
        {
            // A null or empty string returns null instead of being parsed, so callers must check
            // for null.
            if (string.IsNullOrEmpty(jsonString))
                return null;

            return JsonMapper.ToObject(jsonString);
        }

        public static string ConvertToValidJson(this string jsonData)
        {
            return JToken.Parse(jsonData).ToString();
        }

        public static string RemoveJsonBrackets(this string jsonString)
        {
            // Drops the first and last characters only when the text starts with '[' and is longer
            // than two characters. For example, "[{}]" becomes "{}", while "[]" is returned
            // unchanged. The last character is dropped whatever it is.
            if (jsonString.Length > 2)
            {
                if (jsonString.StartsWith("["))
                    return jsonString.Substring(1, jsonString.Length - 2);
            }

            return jsonString;
        }

        public static bool IsValidJson(this string jsonData)
        {
            // This is a shape check on the first non-whitespace character, not a full parse.
            jsonData = Regex.Replace(jsonData, @"\s+", string.Empty);
            return jsonData.StartsWith("{") || jsonData.StartsWith("[");
        }

        public static bool IsSuccessValueGreaterThanOne(this JsonData data)
        {
            // Parses success as an integer, so a value of 2 passes here, while IsSuccess accepts
            // only the exact text "1".
            if (data.IsArray)
                return int.Parse(data[0]["success"].ToString()) >= 1;
            else
                return int.Parse(data["success"].ToString()) >= 1;
        }

        public static bool IsSuccess(this JsonData data)
        {
            if (data.IsArray)
                return data[0]["success"].ToString() == "1";
            else
                return data["success"].ToString() == "1";
        }

        public static bool IsTokenExpired(this JsonData data)
        {
            if (data.IsArray)
                return data[0]["message"].ToString().ToLower().Contains("jwt expi");
            else
                return data["message"].ToString().ToLower().Contains("jwt expi");
        }

        public static JsonData ExtractData(this JsonData data)
        {
            if (data.IsArray)
                return data[0]["data"];
            else
                return data["data"];
        }

        public static string GetMessage(this JsonData data)
        {
            if (data.IsArray)
            {
                // When the key is absent, the method falls through and returns an empty string
                // instead of throwing.
                if (data[0].Keys.Contains("message"))
                {
                    return data[0]["message"].ToString();
                }
            }
            else
            {
                if (data.Keys.Contains("message"))
                {
                    return data["message"].ToString();
                }
            }
            return "";
        }

        public static string[] ParseCollectionIntoArray(this ICollection<string> collection)
        {
            if (collection == null) return null;

            var array = new string[collection.Count];
            collection.CopyTo(array, 0);

            return array;
        }

        public static string GetStringValue(this JsonData data)
        {
            if (data == null)
                return "";
            else
                return data.ToString();
        }
        #endregion
    }
}
