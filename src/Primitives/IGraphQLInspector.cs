/*
 * Contract for an inner inspector that may rewrite the request text before it is sent and the
 * response text before it is read.
 */
namespace Think.RPC.Client.GraphQL.Primitives
{
    public interface IGraphQLInspector
    {
        string Request(string r);
        string Response(string r);
    }
}
