/*
 * Builds a GraphQL field-selection text for a data class by reflecting over its public instance
 * properties and recursing into any property whose type (or element type) implements
 * IGraphQLQueryable. The public overload starts the private static recursion at depth 0 and indent
 * 0. Each call returns one brace block, and nested blocks are joined in after the property name.
 * Known subtypes are emitted as "... on Name" fragments. A depth limit, and a rule for properties
 * of the same or an enclosing type, keep the recursion finite.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using Think.Json;
using Think.Reflection;
using Think.RPC.Client.GraphQL.Primitives;

namespace Think.RPC.Client.GraphQL.Base
{
    [DataContract]
    public class GraphQLQueryableBase : IGraphQLQueryable
    {
        /// <summary>
        /// A negative depthLimit, the default, means no limit on nested entity levels.
        /// </summary>
        public virtual string GetGraphQLQueryDesc(int depthLimit = -1)
        {
            return GetGraphQLQueryDesc(GetType(), depthLimit, 0, 0);
        }

        private static readonly string INDENT = "    ";

        private static string GetGraphQLQueryDesc(Type type, int depthLimit, int depth, int indentDepth, bool asArray = false, Type[] enclosing = null)
        {
            var dl = depthLimit;

            var sb = new StringBuilder();
            // Indentation
            for (int i = 0; i < indentDepth; i++)
            {
                sb.Append(INDENT);
            }
            var indentation = sb.ToString();
            sb.Append(INDENT);
            var fieldIndentation = sb.ToString();
            sb.Length = 0;

            // Object type
            if (asArray || indentDepth == 0)
                sb.Append(indentation);
            if (asArray)
            {
                var typeName = type.Name;
                // A DataContract Name, when set, replaces the CLR type name in the fragment.
                var dataContract = type.GetCustomAttributes(typeof(DataContractAttribute), false).FirstOrDefault() as DataContractAttribute;
                if (dataContract != null && !String.IsNullOrEmpty(dataContract.Name))
                    typeName = dataContract.Name;
                sb.AppendFormat("... on {0} ", typeName);
            }
            sb.AppendLine("{");

            var properties = type.GetProperties(BindingFlags.Instance | BindingFlags.Public);
            foreach (var prop in properties)
            {
                bool isMultipleTypes;
                var shouldIgnore = prop.GetCustomAttributes(typeof(JsonIgnoreAttribute), true).Length > 0;

                if (!shouldIgnore)
                {
                    bool isArray;
                    var jsonMember = prop.GetCustomAttributes(typeof(JsonMemberAttribute), true).FirstOrDefault() as JsonMemberAttribute;
                    var propertyType = GetPropertytypeToTest(prop.PropertyType, out isArray);
                    var propName = jsonMember != null && !String.IsNullOrEmpty(jsonMember.Name) ? jsonMember.Name : prop.Name;

                    var isGraphQLEntity = propertyType.ImplementsInterface(typeof(IGraphQLQueryable));
                    isMultipleTypes = (isGraphQLEntity && isArray && prop.GetCustomAttributes(typeof(GQLAsMultipleTypesAttribute), true).Length > 0);

                    // Plain fields are always written. Entity fields are written only within the
                    // limit: with depthLimit 1, a root entity property passes because 1 <= 1, but
                    // its own entity properties fail because 2 <= 1.
                    if (!isGraphQLEntity || ((dl < 0) || (depth + 1 <= dl)))
                    {
                        // A property of the enclosing type, or of a type or property type above it,
                        // caps that branch at the next level, so a self- or mutually referencing type
                        // expands once instead of recursing without end.
                        if (propertyType == type || (enclosing != null && enclosing.Contains(propertyType)))
                            dl = depth + 1;
                        sb.Append(fieldIndentation);
                        sb.Append(propName);
                        if (isGraphQLEntity)
                        {
                            // Subtypes
                            var knownTypes = propertyType.GetCustomAttributes(typeof(KnownTypeAttribute), true)
                                .Cast<KnownTypeAttribute>()
                                .Select(x => x.Type)
                                .ToList();
                            // A type without KnownType attributes is queried as itself.
                            if (!knownTypes.Any())
                                knownTypes.Add(propertyType);

                            if (!isMultipleTypes)
                                isMultipleTypes = knownTypes.Count > 1;

                            sb.Append(" ");
                            // Several subtypes, or an array property marked GQLAsMultipleTypes,
                            // are wrapped in one extra brace block, and each fragment is indented
                            // two levels deeper.
                            if (isMultipleTypes)
                            {
                                sb.AppendLine("{");
                            }
                            sb.Append(string.Join(Environment.NewLine, knownTypes.Select(x => GetGraphQLQueryDesc(x, dl, depth + 1, indentDepth + (isMultipleTypes ? 2 : 1), isMultipleTypes, (enclosing ?? Type.EmptyTypes).Concat(new[] { type, propertyType }).ToArray()))));
                            if (isMultipleTypes)
                            {
                                sb.AppendLine();
                                sb.Append(fieldIndentation);
                                sb.Append('}');
                            }
                        }
                        dl = depthLimit;
                        sb.AppendLine();
                    }
                }
            }
            sb.Append(indentation);
            sb.Append("}");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the element type for a generic enumerable (its first generic argument) or an
        /// array, and sets isArray; any other type is returned as is.
        /// </summary>
        private static Type GetPropertytypeToTest(Type t, out bool isArray)
        {
            isArray = true;
            if (t.IsGenericEnumerable())
                return t.GetGenericArguments()[0];
            if (t.IsArray)
                return t.GetElementType();
            isArray = false;

            return t;
        }

    }
}
