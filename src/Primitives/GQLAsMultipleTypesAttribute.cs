/*
 * Declares a marker attribute with no data, allowed only on properties.
 */
using System;

namespace Think.RPC.Client.GraphQL.Primitives
{
    [AttributeUsage(AttributeTargets.Property)]
    public class GQLAsMultipleTypesAttribute : Attribute
    {
    }
}
