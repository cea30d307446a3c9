/*
 * Example that does the client proxy's part for a small shop service: for each call it builds the
 * ApiCall, takes the request body from a GraphQLInspector, posts it to the call's URI and passes
 * the reply to the inspector. It adds a product from the command line, then lists the products
 * that match a search. Usage: GraphQLExample URL KEY NAME PRICE
 */
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.ServiceModel;
using System.Text;
using Think.Json;
using Think.RPC.Client;
using Think.RPC.Client.GraphQL;
using Think.RPC.Client.GraphQL.Base;
using Think.RPC.Client.GraphQL.Primitives;
using Think.RPC.Client.Primitives;

var http = new HttpClient();
object Call(string keyword, string method, params ApiCallArguments[] arguments)
{
    var inspector = new GraphQLInspector<IShopService>("shop", args[1], keyword, new PrintingInspector());
    var call = new ApiCall { Uri = args[0], Method = method, Arguments = arguments };
    var body = inspector.OnPrepareCall(call);
    var reply = http.PostAsync(call.Uri, new StringContent(body, Encoding.UTF8, "application/json")).Result;
    return inspector.OnPreprocessResult(call, reply.Content.ReadAsStringAsync().Result);
}

try
{
    var input = new ProductInput { name = args[2], price = double.Parse(args[3], CultureInfo.InvariantCulture) };
    Console.WriteLine("Added: " + SimpleJson.SerializeObject(Call("mutation", "addProduct", new ApiCallArguments { Name = "input", Value = input })));
    Console.WriteLine("Found: " + SimpleJson.SerializeObject(Call("query", "products",
        new ApiCallArguments { Name = "first", Value = 10 }, new ApiCallArguments { Name = "search", Value = "tea" })));
}
catch (JsonRpcClientProxy.JsonRpcClientException e)
{
    Console.WriteLine("The service refused the call: " + e.Message);
}

public interface IShopService
{
    [OperationContract(Name = "products")]
    ProductList GetProducts(int first, string search);

    [OperationContract(Name = "addProduct")]
    GraphQLResultWithObjectBase<Product> AddProduct(ProductInput input);
}

public class Category : GraphQLEntityBase
{
    public string name { get; set; }
    public Category parent { get; set; }
}

public class Product : GraphQLEntityBase
{
    public string name { get; set; }
    public double? price { get; set; }
    public bool? inStock { get; set; }
    public Category category { get; set; }
}

public class ProductNode : GraphQLNodeBase<Product>
{
}

public class ProductList : GraphQLListResultBase<Product, ProductNode>
{
}

public class ProductInput : GraphQLInputBase
{
    [Required]
    public string name { get; set; }
    public double price { get; set; }
    public bool inStock { get; set; }
    public string categoryId { get; set; }
}

/// <summary>
/// Prints each request and reply text and leaves both as they are.
/// </summary>
public class PrintingInspector : IGraphQLInspector
{
    public string Request(string r)
    {
        Console.WriteLine("Request: " + r);
        return r;
    }

    public string Response(string r)
    {
        Console.WriteLine("Reply: " + r);
        return r;
    }
}
