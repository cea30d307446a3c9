/*
 * Contract for a type that supplies an object to send as input.
 */
namespace Think.RPC.Client.GraphQL.Primitives
{
    public interface IGraphQLInput
    {
        object GetInputObject();
    }
}
