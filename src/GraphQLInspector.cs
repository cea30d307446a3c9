/*
 * Turns a typed service call into a GraphQL request and unwraps the reply. OnPrepareCall
 * extends the call URI with the distributor and key, then writes the method name and its formatted
 * arguments. It adds a field selection taken from a reserved "___query" argument, or else from a
 * default instance of the matching interface method's return type. OnPreprocessResult raises the
 * reply's error messages or returns the data entry named after the method. An optional inner
 * inspector can rewrite the request and response text and handle auth headers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Text;
using Think.Json;
using Think.RPC.Client;
using Think.RPC.Client.GraphQL.Primitives;
using Think.RPC.Client.Primitives;

namespace Think.RPC.Client.GraphQL
{
    public class GraphQLInspector<T> : IJsonRPCClientInspector, IJsonRPCClientAuthInspector
    {
        private readonly string _distributor;
        private readonly string _key;
        private readonly string _keyword;
        private readonly Type _type;
        private readonly IGraphQLInspector _inspector;

        public GraphQLInspector(string distributor, string key, string keyword, IGraphQLInspector inspector)
        {
            _distributor = distributor;
            _key = key;
            _keyword = keyword;
            _type = typeof(T);
            _inspector = inspector;
        }

        /// <summary>
        /// Adds no extra request headers.
        /// </summary>
        public IEnumerable<KeyValuePair<string, string>> GetRequestHeaders() => null;

        public string OnPrepareCall(ApiCall call)
        {
            // For example, a URI "base" with distributor "d" and key "k" becomes
            // "base/d?apikey=k".
            call.Uri += $"/{_distributor}?apikey={_key}";
            var sb = new StringBuilder();
            sb.AppendFormat("{0} {{\n  {1}(", _keyword, call.Method);
            var args = call.Arguments;
            if (args == null)
                args = call.Arguments = new ApiCallArguments[0];
            // Leaves out null-valued arguments and names starting with "___", which are reserved
            // for control values such as the field selection.
            var sentArguments = args.Where(x => x.Value != null && x.Name?.StartsWith("___") != true);
            if (sentArguments.Any(x => string.IsNullOrEmpty(x.Name)))
                throw new JsonRpcClientProxy.JsonRpcClientException("Arguments must have a name.", SimpleJson.SerializeObject(call));
            sb.Append(string.Join(", ", sentArguments.Select(x =>
            {
                // Input objects are written as JSON with unquoted property names, in the form of a
                // GraphQL object literal.
                if (x.Value is IGraphQLInput)
                    return string.Format("{0}: {1}", x.Name, SimpleJson.SerializeObject(((IGraphQLInput)x.Value).GetInputObject(), new PocoJsonSerializerStrategy { QuoteProperties = false }));
                if (x.Value is DateTime)
                    return string.Format("{0}: \"{1}\"", x.Name, ((DateTime)x.Value).ToString("yyyy-MM-dd HH:mm:ss"));
                if (x.Value.GetType().IsValueType)
                {
                    // Replacing commas with dots keeps a decimal such as 1,5 from a comma-decimal
                    // culture valid as 1.5.
                    if (x.Value is byte || x.Value is short || x.Value is int || x.Value is long ||
                        x.Value is char || x.Value is ushort || x.Value is uint || x.Value is ulong ||
                        x.Value is float || x.Value is double || x.Value is decimal)
                        return string.Format("{0}: {1}", x.Name, x.Value.ToString().Replace(",", "."));
                    // Booleans are lowercased to true/false, and other value types such as enums
                    // become JSON strings.
                    if (x.Value is bool)
                        return string.Format("{0}: {1}", x.Name, x.Value.ToString().ToLower());
                    else
                        return string.Format("{0}: {1}", x.Name, SimpleJson.SerializeObject(x.Value.ToString()));
                }
                else if (x.Value is Guid || x.Value is string)
                    return string.Format("{0}: {1}", x.Name, SimpleJson.SerializeObject(x.Value.ToString()));
                return string.Format("{0}: {1}", x.Name, SimpleJson.SerializeObject(x.Value));
            })));
            sb.Append(")");
            var qp = call.Arguments.FirstOrDefault(x => x.Name == "___query" && x.Value != null);
            // An explicit selection is either a queryable object's field description or raw text;
            // a null one falls back to the return type's selection.
            if (qp != null)
            {
                sb.Append(" ");
                if (qp.Value is IGraphQLQueryable)
                    sb.Append(((IGraphQLQueryable)qp.Value).GetGraphQLQueryDesc(-1));
                else
                    sb.Append(qp.Value.ToString());
            }
            else
            {
                // When the method has an OperationContract with a non-empty Name, only that name
                // is matched; otherwise the method's own name is. Inherited interface methods are
                // searched too, and a call that matches no method adds no selection.
                var method = _type.GetMethods().Concat(_type.GetInterfaces().SelectMany(i => i.GetMethods())).FirstOrDefault(x =>
                {
                    var attr = x.GetCustomAttributes(typeof(OperationContractAttribute), true)
                        .Cast<OperationContractAttribute>().Where(a => !string.IsNullOrEmpty(a.Name));
                    foreach (var operationContractAttribute in attr)
                        return operationContractAttribute.Name == call.Method;
                    return x.Name == call.Method;
                });
                if (method != null && method.ReturnType != typeof(void))
                {
                    // CreateInstance requires the return type to have a public parameterless
                    // constructor; return types that are not queryable add no selection.
                    var o = Activator.CreateInstance(method.ReturnType) as IGraphQLQueryable;
                    if (o != null)
                    {
                        sb.Append(" ");
                        sb.Append(o.GetGraphQLQueryDesc(-1));
                    }
                }
            }
            sb.Append("\n}");
            // Carriage returns are stripped so the query holds only "\n" line breaks.
            string qs = sb.ToString().Replace("\r", string.Empty);
            var request = SimpleJson.SerializeObject(new GraphQLRequest()
            {
                query = qs,
                variables = new object(),
            });
            // The inner inspector gets the complete serialized body and may replace it.
            if (_inspector != null)
                request = _inspector.Request(request);
            return request;
        }

        public object OnPreprocessResult(ApiCall call, string res)
        {
            if (_inspector != null)
                res = _inspector.Response(res);
            dynamic result = SimpleJson.DeserializeObject(res);
            // A top-level "errors" entry makes the call fail, with every message joined by "; ".
            if (result is IDictionary<string, object> && result.errors != null)
            {
                var errors = result.errors as IEnumerable<dynamic>;
                throw new JsonRpcClientProxy.JsonRpcClientException(string.Join("; ", errors.Select(e => e.message)), res);
            }
            // Returns the data entry under the method name, e.g. data["orders"] for the call
            // "orders".
            return result.data[call.Method];
        }

        /// <summary>
        /// Returns null unless the inner inspector also handles auth headers.
        /// </summary>
        public string OnAuthHeaderReceived(IDictionary<string, string> responseHeaders, string currentAuthHeaderValue)
            => (_inspector as IJsonRPCClientAuthInspector)
                ?.OnAuthHeaderReceived(responseHeaders, currentAuthHeaderValue);
    }
}
