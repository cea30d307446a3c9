/*
 * Contract for a type that produces its own GraphQL selection text.
 */
namespace Think.RPC.Client.GraphQL.Primitives
{
    public interface IGraphQLQueryable
    {
        string GetGraphQLQueryDesc(int depthLimit = -1);
    }
}
