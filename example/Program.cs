// Does the caller's part: registers the named HttpClient with base address and bearer token, and
// WidenClient behind IWidenClient, then runs each job. Arguments: [search text] [category path A/B].
using System.Net.Http.Headers;
using Microsoft.Extensions.DependencyInjection;
using Widen.Optimizely.ApiClient;

// Lists all seven sections the service can add. Both the search and each scroll call send it, so
// returned assets can carry every section; the service's Expand drops any section not named.
const string expand = "asset_properties,embeds,file_properties,metadata,metadata_info,security,thumbnails";

var services = new ServiceCollection();
services.AddHttpClient("Widen", client =>
{
    // Falls back to a local address when DAM_API_URL is unset. The fallback token passes because
    // the service's middleware checks only that the header starts with "Bearer ".
    client.BaseAddress = new Uri(Environment.GetEnvironmentVariable("DAM_API_URL") ?? "http://127.0.0.1:5080");
    client.DefaultRequestHeaders.Authorization =
        new AuthenticationHeaderValue("Bearer", Environment.GetEnvironmentVariable("DAM_API_TOKEN") ?? "example");
});
services.AddTransient<IWidenClient, WidenClient>();
var client = services.BuildServiceProvider().GetRequiredService<IWidenClient>();

Console.WriteLine("Categories:");
foreach (var category in await client.GetCategories(null))
{
    Console.WriteLine($"  {category.Name}");
    // Parts is the category path split into segments, so passing it lists the children one level
    // below that category.
    foreach (var child in await client.GetCategories(category.Parts))
    {
        Console.WriteLine($"    {child.Name}");
    }
}

var searchText = args.Length > 0 ? args[0] : "";
// A second argument of "Sales & Marketing/Events" gives two parents, and extra slashes leave no
// empty segments. With no second argument, the search covers every category.
var parents = args.Length > 1 ? args[1].Split('/', StringSplitOptions.RemoveEmptyEntries) : [];
var found = await client.GetAssets(parents, expand, searchText, 0, 100);
Console.WriteLine($"Search \"{searchText}\" in \"{string.Join('/', parents)}\": total_count {found.TotalCount}");
foreach (var asset in found.Items)
{
    // Falls back to video dimensions, and prints blanks when neither is present.
    var image = asset.FileProperties?.ImageProperties ?? asset.FileProperties?.VideoProperties;
    Console.WriteLine($"  {asset.Filename}: {asset.FileProperties?.Size} KB, {image?.Width} x {image?.Height}");
    foreach (var field in asset.Metadata?.Fields?.Data ?? new())
    {
        Console.WriteLine($"    {field.Key}: {field.Value}");
    }
    foreach (var thumbnail in asset.Thumbnails ?? new())
    {
        Console.WriteLine($"    {thumbnail.Key}: {thumbnail.Value.Url}");
    }
}

Console.WriteLine("Scroll:");
var count = 0;
// Fetches batches of two. The loop stops at the first empty batch, and each request sends the
// scroll id from the previous reply.
var batch = await client.GetInitialScrollAssets(expand, 2);
while (batch.Items.Count > 0)
{
    Console.WriteLine($"  {string.Join(", ", batch.Items.Select(a => a.Filename))}");
    count += batch.Items.Count;
    batch = await client.GetAssetsByScrolling(batch.ScrollId, expand, 2);
}
Console.WriteLine($"{count} assets in all");
