/*
 * Result contract with a nullable success flag and a message.
 */
namespace Think.RPC.Client.GraphQL.Primitives
{
    public interface IGraphQLResult
    {
        bool? success { get; set; }
        string message { get; set; }
    }
}
