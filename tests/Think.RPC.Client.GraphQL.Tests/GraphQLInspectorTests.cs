/*
 * Tests of the inspector as the client proxy joins it: field selections built from data classes,
 * request bodies from typed calls, and results or errors read from replies.
 */
using System.Globalization;
using Newtonsoft.Json.Linq;
using Think.RPC.Client.GraphQL.Base;
using Think.RPC.Client.Primitives;
using Xunit;

namespace Think.RPC.Client.GraphQL.Tests
{
    public class GraphQLInspectorTests
    {
        private static ApiCallArguments Arg(string name, object value) => new ApiCallArguments { Name = name, Value = value };

        private static string Query(string keyword, string method, params ApiCallArguments[] args)
        {
            var body = JObject.Parse(new GraphQLInspector<ITagService>("shop", "k1", keyword, null)
                .OnPrepareCall(new ApiCall { Uri = "http://host/api", Method = method, Arguments = args }));
            Assert.Empty((JObject)body["variables"]);
            return (string)body["query"];
        }

        /// <summary>
        /// The expected text puts the method line at two spaces and the selection's inner lines at
        /// four and eight, so nested lines keep the indentation of GetGraphQLQueryDesc while the
        /// closing brace of the selection sits at column zero.
        /// </summary>
        [Fact]
        public void PrepareCall_WritesUriKeywordArgumentsAndSelectionOfReturnType()
        {
            var call = new ApiCall { Uri = "http://host/api", Method = "tags", Arguments = new[] { Arg("first", 2) } };
            var body = new GraphQLInspector<ITagService>("shop", "k1", "query", null).OnPrepareCall(call);

            Assert.Equal("http://host/api/shop?apikey=k1", call.Uri);
            // "tags" is found through the OperationContract name on GetTags, so the selection
            // comes from its return type TagList: edges with cursor and the Tag node, then
            // totalCount.
            Assert.Equal("query {\n  tags(first: 2) {\n    edges {\n        cursor\n        node {\n            label\n" +
                "            id\n        }\n    }\n    totalCount\n}\n}", (string)JObject.Parse(body)["query"]);
        }

        /// <summary>
        /// Person shows three rules: name is written as fullName by JsonMember, secret is left out
        /// by JsonIgnore, and the nested friend of the same type lists only fullName and id, with
        /// neither friend nor tag inside it.
        /// </summary>
        [Fact]
        public void FieldSelection_NamesIgnoresNestsAndExpandsOwnTypeOnce()
        {
            // Each entity block ends with id, listed after the class's own fields; the "\r"
            // removal makes the check hold for either line ending.
            Assert.Equal("{\n    fullName\n    friend {\n        fullName\n        id\n    }\n    tag {\n        label\n" +
                "        id\n    }\n    id\n}", new Person().GetGraphQLQueryDesc().Replace("\r", ""));
            // Types that refer to each other, also through a known subtype, expand once as well.
            Assert.Equal("{\n    work {\n        sequel {\n            id\n        }\n        author {\n            id\n        }\n" +
                "        id\n    }\n    id\n}", new Author().GetGraphQLQueryDesc().Replace("\r", ""));
        }

        /// <summary>
        /// With a depth limit of 1, edges keeps its scalar cursor but loses node, while totalCount
        /// stays at the top level.
        /// </summary>
        [Fact]
        public void FieldSelection_DepthLimitCutsEntityFieldsPastTheLimit()
        {
            Assert.Equal("{\n    edges {\n        cursor\n    }\n    totalCount\n}", new TagList().GetGraphQLQueryDesc(1).Replace("\r", ""));
        }

        [Fact]
        public void FieldSelection_WritesKnownTypesAndMultipleTypeArraysAsFragments()
        {
            // Item is written only as one "... on" fragment per known type, with the subtype's own
            // field ahead of the inherited title and id; Film takes the name Movie from its
            // DataContract, and the tags array becomes a Tag fragment because of
            // GQLAsMultipleTypes.
            Assert.Equal("{\n    top {\n        ... on Book {\n            isbn\n            title\n            id\n        }\n" +
                "        ... on Movie {\n            minutes\n            title\n            id\n        }\n    }\n" +
                "    tags {\n        ... on Tag {\n            label\n            id\n        }\n    }\n}",
                new Shelf().GetGraphQLQueryDesc().Replace("\r", ""));
        }

        /// <summary>
        /// de-DE writes 1.5 as "1,5", so switching to it checks that numbers are formatted without
        /// the current culture; the finally block restores the culture so other tests run
        /// unchanged.
        /// </summary>
        [Fact]
        public void PrepareCall_FormatsEachKindOfArgument()
        {
            var culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                // Expected forms: the date quoted as "yyyy-MM-dd HH:mm:ss", bool in lower case,
                // enum as its quoted name, the quote in the string escaped, the array with no
                // spaces, and the input with unquoted names; the null "none" and the "___hidden"
                // argument are left out, and count:0 stays while the null note and false hidden do
                // not.
                Assert.Equal("mutation {\n  Find(when: \"2024-05-06 07:08:09\", amount: 1.5, active: true, size: \"Large\", " +
                    "name: \"a\\\"b\", ids: [\"x\",\"y\"], input: {count:0,label:\"red\"})\n}",
                    Query("mutation", "Find", Arg("when", new DateTime(2024, 5, 6, 7, 8, 9)), Arg("amount", 1.5m),
                        Arg("active", true), Arg("size", Size.Large), Arg("name", "a\"b"), Arg("none", null),
                        Arg("___hidden", 1), Arg("ids", new[] { "x", "y" }), Arg("input", new TagInput { label = "red" })));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void PrepareCall_TakesSelectionFromQueryArgumentOrMatchedMethod()
        {
            // A "___query" object gives the selection in place of the return type's, and
            // "___query" itself is not written as an argument, leaving "tags()".
            Assert.Equal("query {\n  tags() {\n    fullName\n    friend {\n        fullName\n        id\n    }\n    tag {\n" +
                "        label\n        id\n    }\n    id\n}\n}", Query("query", "tags", Arg("___query", new Person())));
            // A "___query" string is pasted as it is, with no reformatting.
            Assert.Equal("query {\n  tags() { label }\n}", Query("query", "tags", Arg("___query", "{ label }")));
            // Without "___query", addTag takes GraphQLResultWithObjectBase of Tag, which is
            // expected to give success, message and an output holding only id.
            Assert.Equal("mutation {\n  addTag() {\n    success\n    message\n    output {\n        id\n    }\n}\n}", Query("mutation", "addTag"));
            // Save has no OperationContract, so it is matched by its own method name.
            Assert.Equal("mutation {\n  Save() {\n    success\n    message\n}\n}", Query("mutation", "Save"));
            // A null "___query" gives the same text as no "___query" at all.
            Assert.Equal(Query("query", "tags"), Query("query", "tags", Arg("___query", null)));
            // Save is declared on ITagService, so this checks that an inherited interface method
            // is still found.
            Assert.Contains("success", new GraphQLInspector<ITagAdminService>("shop", "k1", "mutation", null).OnPrepareCall(new ApiCall { Uri = "u", Method = "Save" }));
            // A method that is not on the interface is written with no selection at all.
            Assert.Equal("query {\n  unknown()\n}", Query("query", "unknown"));
        }

        [Fact]
        public void PrepareCall_HandsBodyToInnerInspectorAndRejectsUnnamedArguments()
        {
            var inspector = new GraphQLInspector<ITagService>("shop", "k1", "query", new WrappingInspector());
            // The whole JSON body, with query and an empty variables object, passes through the
            // inner inspector's Request, and its result is what OnPrepareCall returns; Find
            // returns void, so no selection follows it.
            Assert.Equal("<{\"query\":\"query {\\n  Find()\\n}\",\"variables\":{}}>", inspector.OnPrepareCall(new ApiCall { Uri = "u", Method = "Find" }));
            // An argument whose name is null or empty makes the call fail with
            // JsonRpcClientException.
            Assert.Throws<JsonRpcClientProxy.JsonRpcClientException>(() => Query("query", "Find", Arg(null, 1)));
            Assert.Throws<JsonRpcClientProxy.JsonRpcClientException>(() => Query("query", "Find", Arg("", 1)));
        }

        [Fact]
        public void PreprocessResult_ReturnsDataOfMethodOrThrowsJoinedErrors()
        {
            var inspector = new GraphQLInspector<ITagService>("shop", "k1", "query", new WrappingInspector());
            var call = new ApiCall { Method = "tags" };

            // The inner Response runs before parsing, turning "DATA" into "data"; the result is
            // then the value under data.tags, and the sibling "other" is dropped.
            var result = (IDictionary<string, object>)inspector.OnPreprocessResult(call, "{\"DATA\": {\"tags\": {\"totalCount\": 3}, \"other\": 1}}");
            // The whole number 3 comes back as a long, hence 3L.
            Assert.Equal(3L, result["totalCount"]);
            var e = Assert.Throws<JsonRpcClientProxy.JsonRpcClientException>(() =>
                inspector.OnPreprocessResult(call, "{\"errors\": [{\"message\": \"bad key\"}, {\"message\": \"no field\"}]}"));
            // The messages of all errors are joined with "; " into the exception message.
            Assert.Equal("bad key; no field", e.Message);
        }

        [Fact]
        public void AuthHeader_HandsOnToAuthInspectorElseNull()
        {
            var headers = new Dictionary<string, string> { { "auth", "new-" } };
            // AuthInspector implements IJsonRPCClientAuthInspector, so the call is handed to it:
            // "new-" plus "old" gives "new-old".
            Assert.Equal("new-old", new GraphQLInspector<ITagService>("d", "k", "query", new AuthInspector()).OnAuthHeaderReceived(headers, "old"));
            // WrappingInspector lacks the auth interface, so the result is expected to be null.
            Assert.Null(new GraphQLInspector<ITagService>("d", "k", "query", new WrappingInspector()).OnAuthHeaderReceived(headers, "old"));
        }
    }
}
