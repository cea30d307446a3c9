/*
 * Edge contract pairing a cursor string with one node of type T.
 */
namespace Think.RPC.Client.GraphQL.Primitives
{
    public interface IGraphQLNode<T> : IGraphQLQueryable where T : IGraphQLObject
    {
        string cursor { get; set; }

        T node { get; set; }
    }
}
