// Stand-in for BestHTTP's plain JSON codec (BestHTTP.JSON.Json): Decode gives Dictionary<string, object>,
// List<object>, string, bool, null and numbers (long when integral, else double); Encode writes JSON text.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BestHTTP.JSON
{
    public static class Json
    {
        public static object Decode(string json)
        {
            var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None };
            return ToPlain(JToken.ReadFrom(reader));
        }

        public static string Encode(object json) => JsonConvert.SerializeObject(json);

        static object ToPlain(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object: return ((JObject)token).Properties().ToDictionary(p => p.Name, p => ToPlain(p.Value));
                case JTokenType.Array: return token.Select(ToPlain).ToList();
                case JTokenType.Integer: return (long)token;
                case JTokenType.Float: return (double)token;
                default: return ((JValue)token).Value;
            }
        }
    }
}
