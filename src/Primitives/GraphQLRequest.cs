/*
 * Defines the JSON body sent for each call: query text plus a variables object, serialized under
 * those lowercase names.
 */
using System.Runtime.Serialization;
using Think.Json;

namespace Think.RPC.Client.GraphQL.Primitives
{
    [DataContract, JsonObject]
    public class GraphQLRequest
    {
        [DataMember, JsonMember(Name = "query")]
        public virtual object query { get; set; }

        [DataMember, JsonMember(Name = "variables")]
        public virtual object variables { get; set; }
    }
}
