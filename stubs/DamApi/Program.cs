// Stand-in for the DAM service's REST API v2, which can't be reached here. It serves the
// categories and the asset search and scroll that WidenClient asks for, from a JSON data file
// (setting DataFile), and takes any bearer token in place of the service's sign-in.
using System.Collections.Concurrent;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Mvc;

string[] sections = ["asset_properties", "embeds", "file_properties", "metadata", "metadata_info", "security", "thumbnails"];

var app = WebApplication.CreateBuilder(args).Build();
var data = JsonNode.Parse(File.ReadAllText(app.Configuration["DataFile"] ?? Path.Combine(AppContext.BaseDirectory, "data.json")));
var categories = data["categories"].AsArray();
var assets = data["assets"].AsArray();
var scrolls = new ConcurrentDictionary<string, int>();

app.Use(async (context, next) =>
{
    if (context.Request.Headers.Authorization.ToString().StartsWith("Bearer "))
    {
        await next();
        return;
    }
    context.Response.StatusCode = StatusCodes.Status401Unauthorized;
    await context.Response.WriteAsJsonAsync(new { error = true, description = "A bearer token is required" });
});

app.MapGet("/v2/categories/{**parent}", (string parent) =>
{
    // The server hands the path on unescaped.
    var parentPath = (parent ?? "").Trim('/');
    var items = categories
        .Select(c => new { id = (string)c["id"], path = (string)c["path"] })
        .Where(c => c.path[..Math.Max(0, c.path.LastIndexOf('/'))] == parentPath)
        .Select(c => new { c.id, name = c.path.Split('/')[^1], c.path, parts = c.path.Split('/') })
        .ToList();
    return new { total_count = items.Count, items };
});

app.MapGet("/v2/assets/search", (string expand, string query,
    [FromQuery(Name = "query_category")] string category, bool scroll = false, int offset = 0, int limit = 100) =>
{
    if (scroll)
    {
        var scrollId = Guid.NewGuid().ToString("N");
        scrolls[scrollId] = 0;
        return NextBatch(scrollId, limit, expand);
    }
    var matches = assets
        .Where(a => string.IsNullOrEmpty(category) || ((string)a["category"] + "/").StartsWith(category + "/"))
        .Where(a => string.IsNullOrEmpty(query) || ((string)a["filename"]).Contains(query, StringComparison.OrdinalIgnoreCase))
        .ToList();
    var items = matches.Skip(offset).Take(limit).Select(a => Expand(a, expand)).ToList();
    return Results.Json(new { total_count = matches.Count, offset, limit, query, items });
});

app.MapGet("/v2/assets/search/scroll", ([FromQuery(Name = "scroll_id")] string scrollId, string expand, int limit = 100) =>
    scrolls.ContainsKey(scrollId ?? "")
        ? NextBatch(scrollId, limit, expand)
        : Results.NotFound(new { error = true, description = "Unknown or expired scroll_id" }));

app.Run();

IResult NextBatch(string scrollId, int limit, string expand)
{
    var start = scrolls[scrollId];
    var items = assets.Skip(start).Take(limit).Select(a => Expand(a, expand)).ToList();
    scrolls[scrollId] = start + items.Count;
    return Results.Json(new { total_count = assets.Count, scroll_id = scrollId, scroll_timeout = "5m", items });
}

// Leaves out the sections that expand does not name, and says in "expanded" which it applied.
JsonNode Expand(JsonNode asset, string expand)
{
    var asked = (expand ?? "").Split(',', StringSplitOptions.TrimEntries);
    var item = asset.DeepClone().AsObject();
    item.Remove("category");
    var expanded = new JsonObject();
    foreach (var section in sections)
    {
        var applied = asked.Contains(section);
        expanded[section] = applied;
        if (!applied)
        {
            item.Remove(section);
        }
    }
    item["expanded"] = expanded;
    return item;
}
