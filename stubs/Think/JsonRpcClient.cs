/*
 * Stand-in for the maker's JSON-RPC client contracts: the inspector hooks that the client proxy
 * calls, the call it hands them, and the exception it raises for a failed call.
 */
using System;
using System.Collections.Generic;
using Think.RPC.Client.Primitives;

namespace Think.RPC.Client
{
    public interface IJsonRPCClientInspector
    {
        IEnumerable<KeyValuePair<string, string>> GetRequestHeaders();
        string OnPrepareCall(ApiCall call);
        object OnPreprocessResult(ApiCall call, string res);
    }

    public interface IJsonRPCClientAuthInspector
    {
        string OnAuthHeaderReceived(IDictionary<string, string> responseHeaders, string currentAuthHeaderValue);
    }

    public class JsonRpcClientProxy
    {
        public class JsonRpcClientException : Exception
        {
            public JsonRpcClientException(string message, string response) : base(message)
            {
            }
        }
    }
}

namespace Think.RPC.Client.Primitives
{
    public class ApiCall
    {
        public string Uri { get; set; }
        public string Method { get; set; }
        public ApiCallArguments[] Arguments { get; set; }
    }

    public class ApiCallArguments
    {
        public string Name { get; set; }
        public object Value { get; set; }
    }
}
