/*
 * Extends the result base with an output entity, and queries output for its id only.
 */
using System.Runtime.Serialization;
using Think.Json;
using Think.RPC.Client.GraphQL.Primitives;

namespace Think.RPC.Client.GraphQL.Base
{
    [DataContract]
    public class GraphQLResultWithObjectBase<T> : GraphQLResultBase, IGraphQLResultWithObject<T> where T : IGraphQLEntity
    {
        [DataMember]
        [JsonMember(Name = "output")]
        public virtual T output { get; set; }

        public override string GetGraphQLQueryDesc(int depthLimit = -1)
        {
            // The fixed text ignores depthLimit and every field of T except id.
            return "{\n    success\n    message\n    output {\n        id\n    }\n}";
        }
    }
}
