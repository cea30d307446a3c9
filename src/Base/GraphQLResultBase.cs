/*
 * Result base carrying a nullable success flag and a message, queried with a fixed selection of
 * those two fields.
 */
using System.Runtime.Serialization;
using Think.Json;
using Think.RPC.Client.GraphQL.Primitives;

namespace Think.RPC.Client.GraphQL.Base
{
    [DataContract]
    public class GraphQLResultBase : GraphQLQueryableBase, IGraphQLResult
    {
        [DataMember]
        [JsonMember(Name = "success")]
        public virtual bool? success { get; set; }

        [DataMember]
        [JsonMember(Name = "message")]
        public virtual string message { get; set; }

        public override string GetGraphQLQueryDesc(int depthLimit = -1)
        {
            // Returns the same text whatever depthLimit is passed.
            return "{\n    success\n    message\n}";
        }
    }
}
