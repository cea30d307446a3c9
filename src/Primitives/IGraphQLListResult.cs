/*
 * Paged list contract holding an array of edges of type L and an optional total count.
 */
namespace Think.RPC.Client.GraphQL.Primitives
{
    public interface IGraphQLListResult<T, L> : IGraphQLQueryable where T : IGraphQLObject where L : IGraphQLNode<T>
    {
        L[] edges { get; set; }

        int? totalCount { get; set; }
    }
}
