/*
 * Contract with two members that each take one string and return a string.
 */
namespace Think.RPC.Client.GraphQL.Primitives
{
    public interface IGraphQLInspector
    {
        string Request(string r);
        string Response(string r);
    }
}
