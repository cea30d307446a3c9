/*
 * Supplies base classes for query results and arguments. Objects, entities, nodes and lists
 * inherit field-description behavior from a queryable base, and entities add an id. Paged lists
 * hold an edges array of cursor-and-node wrappers plus an optional total count. Inputs turn
 * themselves into a property dictionary, which the inspector writes as an argument object with
 * unquoted names.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Think.Json;
using System.ServiceModel;
using Think.RPC.Client.GraphQL.Primitives;
using Think.RPC.Client.Primitives;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.Serialization;

namespace Think.RPC.Client.GraphQL.Base
{
    [DataContract]
    public class GraphQLObjectBase : GraphQLQueryableBase, IGraphQLObject
    {
    }

    [DataContract]
    public class GraphQLEntityBase : GraphQLObjectBase, IGraphQLEntity
    {
        public virtual string id { get; set; }
    }

    [DataContract]
    public class GraphQLInputBase : IGraphQLInput
    {
        /// <summary>
        /// Builds the dictionary from public instance properties only.
        /// </summary>
        public virtual object GetInputObject()
        {
            IDictionary<string, object> exp = new SimpleExpando();
            foreach (var p in GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public))
            {
                var v = p.GetValue(this);
                var d = p.PropertyType.IsValueType ?
                    Activator.CreateInstance(p.PropertyType) :
                    null;
                // Keeps a property if it is marked Required or differs from its type's default; an
                // int of 0 or a null string is dropped unless Required, while 5 is kept.
                if ((p.GetCustomAttributes(typeof(System.ComponentModel.DataAnnotations.RequiredAttribute), true).Length > 0 || !Equals(v, d)))
                    exp[p.Name] = v;
            }
            return exp;
        }
    }

    public class GraphQLNodeBase<T> : GraphQLQueryableBase, IGraphQLNode<T> where T : IGraphQLObject
    {
        [DataMember, JsonMember(Name = "cursor")]
        public virtual string cursor { get; set; }

        [DataMember, JsonMember(Name = "node")]
        public virtual T node { get; set; }
    }

    public class GraphQLListResultBase<T, L> : GraphQLQueryableBase, IGraphQLListResult<T, L>
        where T : IGraphQLObject where L : IGraphQLNode<T>
    {
        [DataMember, JsonMember(Name = "edges")]
        public virtual L[] edges { get; set; }

        [DataMember, JsonMember(Name = "totalCount")]
        public virtual int? totalCount { get; set; }
    }
}
