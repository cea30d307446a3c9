/*
 * Stand-in for the maker's JSON helpers: SimpleJson writes objects (property names quoted or
 * not) and reads JSON text into SimpleExpando objects, lists and plain values, handing the work
 * to Newtonsoft.Json; the attributes name, skip or mark serialized members.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace Think.Json
{
    public static class SimpleJson
    {
        public static string SerializeObject(object json)
        {
            return SerializeObject(json, new PocoJsonSerializerStrategy());
        }

        public static string SerializeObject(object json, PocoJsonSerializerStrategy strategy)
        {
            var sw = new StringWriter();
            using (var writer = new JsonTextWriter(sw) { QuoteName = strategy.QuoteProperties })
                JsonSerializer.Create(new JsonSerializerSettings { ContractResolver = strategy }).Serialize(writer, json);
            return sw.ToString();
        }

        /// <summary>
        /// Gives a SimpleExpando for an object, a List of object for an array, else the value.
        /// </summary>
        public static object DeserializeObject(string json)
        {
            using (var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None })
                return ToObject(JToken.ReadFrom(reader));
        }

        private static object ToObject(JToken token)
        {
            if (token is JObject o)
            {
                var exp = new SimpleExpando();
                foreach (var p in o.Properties())
                    exp[p.Name] = ToObject(p.Value);
                return exp;
            }
            if (token is JArray a)
                return a.Select(ToObject).ToList();
            return ((JValue)token).Value;
        }
    }

    /// <summary>
    /// Names members by JsonMember, skips JsonIgnore members, and may leave names unquoted.
    /// </summary>
    public class PocoJsonSerializerStrategy : DefaultContractResolver
    {
        public bool QuoteProperties { get; set; } = true;

        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            var property = base.CreateProperty(member, memberSerialization);
            var name = member.GetCustomAttribute<JsonMemberAttribute>(true);
            if (name != null && !String.IsNullOrEmpty(name.Name))
                property.PropertyName = name.Name;
            property.Ignored |= member.IsDefined(typeof(JsonIgnoreAttribute), true);
            return property;
        }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class JsonMemberAttribute : Attribute
    {
        public string Name { get; set; }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class JsonIgnoreAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class JsonObjectAttribute : Attribute
    {
    }
}
