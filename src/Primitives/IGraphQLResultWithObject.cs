/*
 * Result contract that adds an output entity of type T.
 */
namespace Think.RPC.Client.GraphQL.Primitives
{
    public interface IGraphQLResultWithObject<T> : IGraphQLResult where T : IGraphQLEntity
    {
        T output { get; set; }
    }
}
