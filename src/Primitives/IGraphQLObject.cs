/*
 * Marker contract for any object that can appear in a query result.
 */
namespace Think.RPC.Client.GraphQL.Primitives
{
    public interface IGraphQLObject
    {
    }
}
