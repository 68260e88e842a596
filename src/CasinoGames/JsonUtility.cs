using System;
using System.Collections.Generic;
using LitJson;
using Newtonsoft.Json;

namespace CasinoGames
{
    public static class JsonUtility
    {
        /// <summary>
        /// Newtonsoft is used for typed objects, and LitJson (ParseIntoJsonObject) for JsonData
        /// trees.
        /// </summary>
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
            // Null or empty input gives null instead of a LitJson exception.
            if (string.IsNullOrEmpty(jsonString))
                return null;
            return JsonMapper.ToObject(jsonString);
        }

        public static string ConvertToValidJson(this string jsonData)
        {
            // The text is parsed and written out again, so invalid JSON throws here.
            return Newtonsoft.Json.Linq.JToken.Parse(jsonData).ToString();
        }

        /// <summary>
        /// Remove the outer array brackets of a json string.
        /// </summary>
        /// <param name="jsonString"></param>
        /// <returns></returns>
        public static string RemoveJsonBrackets(this string jsonString)
        {
            //if its a array it wouldn't have less than [{}]   (anything less are invalid arrays)
            if (jsonString.Length > 2 && jsonString.StartsWith("["))
                return jsonString.Substring(1, jsonString.Length - 2);
            // Input of two characters or fewer, or input not starting with "[", is returned
            // unchanged. Otherwise "[{...}]" becomes "{...}".
            return jsonString;
        }

        public static bool IsValidJson(this string jsonData)
        {
            // Only spaces are stripped, and only the first character is checked, so the text is
            // not actually parsed. Leading tabs or newlines give false.
            jsonData = jsonData.Replace(" ", "");
            return jsonData.StartsWith("{") || jsonData.StartsWith("[");
        }

        public static bool IsSuccessValueGreaterThanOrEqualsToOne(this JsonData data)
        {
            // For an array response only the first element is read. ExtractData and GetMessage
            // follow the same rule.
            if (data.IsArray)
            {
                return int.Parse(data[0]["success"].ToString()) >= 1;
            }
            else
            {
                return int.Parse(data["success"].ToString()) >= 1;
            }
        }

        public static bool IsSuccess(this JsonData data)
        {
            // This needs the exact text "1", while IsSuccessValueGreaterThanOrEqualsToOne accepts
            // any integer of 1 or more, so "2" passes that check and fails this one.
            if (data.IsArray)
            {
                //1 is success 0 is failure
                return data[0]["success"].ToString() == "1";
            }
            else
            {
                //1 is success 0 is failure
                return data["success"].ToString() == "1";
            }
        }

        /// <summary>
        /// Extract the "data" node of an incoming API response
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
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
                return data[0]["message"].ToString();
            else
                return data["message"].ToString();
        }

        /// <summary>
        /// Parse string gotted from a method collection.keys with to array
        /// </summary>
        /// <param name="collection"></param>
        /// <returns></returns>
        public static string[] ParseCollectionIntoArray(this ICollection<string> collection)
        {
            if (collection == null)
                return null;
            var arr = new string[collection.Count];
            collection.CopyTo(arr, 0);
            return arr;
        }
    }
}
