/*
 * Contract for a queryable object identified by a string id.
 */
namespace Think.RPC.Client.GraphQL.Primitives
{
    public interface IGraphQLEntity : IGraphQLObject, IGraphQLQueryable
    {
        string id { get; set; }
    }
}
