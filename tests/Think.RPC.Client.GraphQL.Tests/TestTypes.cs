/*
 * Test service interface, data classes on the library's base classes, and inner inspectors.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.ServiceModel;
using Think.Json;
using Think.RPC.Client.GraphQL.Base;
using Think.RPC.Client.GraphQL.Primitives;

namespace Think.RPC.Client.GraphQL.Tests
{
    /// <summary>
    /// Large is expected in the query as the quoted name "Large".
    /// </summary>
    public enum Size { Small, Large }

    /// <summary>
    /// Only tags and addTag carry OperationContract names; Save and Find are matched by their own
    /// names, and Find returns void, so it gets no selection.
    /// </summary>
    public interface ITagService
    {
        [OperationContract(Name = "tags")]
        TagList GetTags(int first);

        [OperationContract(Name = "addTag")]
        GraphQLResultWithObjectBase<Tag> AddTag(TagInput input);

        GraphQLResultBase Save();

        void Find();
    }

    /// <summary>
    /// Adds no members, so tests through it only reach methods declared on ITagService.
    /// </summary>
    public interface ITagAdminService : ITagService
    {
    }

    public class Tag : GraphQLEntityBase
    {
        public string label { get; set; }
    }

    public class TagNode : GraphQLNodeBase<Tag>
    {
    }

    public class TagList : GraphQLListResultBase<Tag, TagNode>
    {
    }

    public class Person : GraphQLEntityBase
    {
        [JsonMember(Name = "fullName")]
        public string name { get; set; }

        [JsonIgnore]
        public string secret { get; set; }

        public Person friend { get; set; }

        public Tag tag { get; set; }
    }

    /// <summary>
    /// The two KnownType entries make Item expand as "... on Book" and "... on Movie" fragments in
    /// Shelf.
    /// </summary>
    [KnownType(typeof(Book)), KnownType(typeof(Film))]
    public class Item : GraphQLEntityBase
    {
        public string title { get; set; }
    }

    public class Book : Item
    {
        public string isbn { get; set; }
    }

    [DataContract(Name = "Movie")]
    public class Film : Item
    {
        public int minutes { get; set; }
    }

    public class Shelf : GraphQLQueryableBase
    {
        public Item top { get; set; }

        [GQLAsMultipleTypes]
        public Tag[] tags { get; set; }
    }

    /// <summary>
    /// Author and Work refer to each other only through the Novel subtype, checking that the
    /// own-type rule also catches cycles through a known subtype.
    /// </summary>
    public class Author : GraphQLEntityBase
    {
        public Work work { get; set; }
    }

    [KnownType(typeof(Novel))]
    public class Work : GraphQLEntityBase
    {
    }

    public class Novel : Work
    {
        public Work sequel { get; set; }
        public Author author { get; set; }
    }

    /// <summary>
    /// Required makes count appear as count:0 although zero, while hidden (false) and note (null)
    /// are missing from the expected input text.
    /// </summary>
    public class TagInput : GraphQLInputBase
    {
        [Required]
        public int count { get; set; }
        public string label { get; set; }
        public string note { get; set; }
        public bool hidden { get; set; }
    }

    /// <summary>
    /// Wraps each request in angle brackets and turns "DATA" in a reply into "data".
    /// </summary>
    public class WrappingInspector : IGraphQLInspector
    {
        public string Request(string r) => "<" + r + ">";
        /// <summary>
        /// Replace changes every "DATA" in the reply text, not only the key.
        /// </summary>
        public string Response(string r) => r.Replace("DATA", "data");
    }

    public class AuthInspector : WrappingInspector, IJsonRPCClientAuthInspector
    {
        /// <summary>
        /// Reading "auth" from a Dictionary throws KeyNotFoundException when the headers lack that
        /// key.
        /// </summary>
        public string OnAuthHeaderReceived(IDictionary<string, string> responseHeaders, string currentAuthHeaderValue)
            => responseHeaders["auth"] + currentAuthHeaderValue;
    }
}
