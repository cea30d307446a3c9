/*
 * Stand-in for the remote GraphQL service: a small shop schema over in-memory products and
 * categories. POST /{distributor}?apikey=KEY takes {"query": ..., "variables": ...}, parses,
 * validates and executes it with GraphQL.NET, and answers {"data": ...} or {"errors": [...]}.
 */
using GraphQL;
using GraphQL.Types;
using GraphQL.SystemTextJson;
using GraphQL.Transport;

// Serves the shop schema over in-memory lists for the example client. Every POST to a single path
// segment reads a GraphQL request and, when the apikey query value is missing or empty, answers
// with an errors result without executing. Otherwise it executes the request against the schema,
// whose Query and Mutation resolvers lock the shared product list.
var schema = Schema.For(@"
    type Query { products(first: Int, search: String): ProductConnection }
    type Mutation { addProduct(input: ProductInput!): AddProductResult }
    type ProductConnection { edges: [ProductEdge], totalCount: Int }
    type ProductEdge { cursor: String, node: Product }
    type Product { id: ID, name: String, price: Float, inStock: Boolean, category: Category }
    type Category { id: ID, name: String, parent: Category }
    input ProductInput { name: String!, price: Float, inStock: Boolean, categoryId: String }
    type AddProductResult { success: Boolean, message: String, output: Product }",
    builder => { builder.Types.Include<Query>(); builder.Types.Include<Mutation>(); });
var serializer = new GraphQLSerializer();
var executer = new DocumentExecuter();

var app = WebApplication.Create(args);
app.MapPost("/{distributor}", async (HttpContext context) =>
{
    var request = await serializer.ReadAsync<GraphQLRequest>(context.Request.Body);
    var result = string.IsNullOrEmpty(context.Request.Query["apikey"])
        ? new ExecutionResult { Errors = new ExecutionErrors { new ExecutionError("An apikey is required.") } }
        : await executer.ExecuteAsync(o => { o.Schema = schema; o.Query = request.Query; o.Variables = request.Variables; });
    context.Response.ContentType = "application/json";
    await serializer.WriteAsync(context.Response.Body, result);
});
app.Run();

record Category(string id, string name, Category parent);
record Product(string id, string name, double? price, bool? inStock, Category category);

class ProductInput
{
    public string name { get; set; }
    public double? price { get; set; }
    public bool? inStock { get; set; }
    public string categoryId { get; set; }
}

static class Shop
{
    public static readonly Category Drinks = new Category("c1", "Drinks", null);
    public static readonly Category Tea = new Category("c2", "Tea", Drinks);
    public static readonly List<Category> Categories = new List<Category> { Drinks, Tea };
    public static readonly List<Product> Products = new List<Product>
    {
        new Product("p1", "Black tea", 3.5, true, Tea),
        new Product("p2", "Mint tea", 3.0, false, Tea),
        new Product("p3", "Lemonade", 2.5, true, Drinks),
    };
}

class Query
{
    [GraphQLMetadata("products")]
    public object GetProducts(int? first, string search)
    {
        lock (Shop.Products)
        {
            var matches = Shop.Products.Where(p => search == null || p.name.Contains(search, StringComparison.OrdinalIgnoreCase)).ToList();
            var edges = matches.Take(first ?? matches.Count).Select(p => new { cursor = p.id, node = p }).ToList();
            return new { edges, totalCount = matches.Count };
        }
    }
}

class Mutation
{
    [GraphQLMetadata("addProduct")]
    public object AddProduct(ProductInput input)
    {
        lock (Shop.Products)
        {
            var product = new Product("p" + (Shop.Products.Count + 1), input.name, input.price, input.inStock,
                Shop.Categories.FirstOrDefault(c => c.id == input.categoryId));
            Shop.Products.Add(product);
            return new { success = true, message = "Added " + product.name, output = product };
        }
    }
}
