/*
 * Runs WidenClient against scripted HTTP replies, without a real server. The constructor builds
 * the client through dependency injection, with RecordingHandler as the named client's primary
 * handler. Each test first queues the JSON bodies it expects to be asked for, then calls the
 * client. It then checks two things: the request paths that RecordingHandler recorded, and the
 * models the client built from the replies. xUnit creates a new instance for each test, so the
 * queue, the request list and the status start fresh every time.
 */
using System.Net;
using System.Text.Json;
using Microsoft.Extensions.DependencyInjection;
using Widen.Optimizely.ApiClient;

namespace ApiClient.Tests;

public class WidenClientTests
{
    /// <summary>
    /// Holds one reply per expected request, in send order. If a test sends more requests than it
    /// queued, Dequeue throws InvalidOperationException inside the handler.
    /// </summary>
    private readonly Queue<string> _replies = new();
    /// <summary>
    /// Records PathAndQuery for each request in send order. Tests compare the whole list, so an
    /// extra request also fails them.
    /// </summary>
    private readonly List<string> _requests = new();
    /// <summary>
    /// Applies to every response the handler builds; only the error test changes it.
    /// </summary>
    private HttpStatusCode _status = HttpStatusCode.OK;
    private readonly IWidenClient _client;

    public WidenClientTests()
    {
        // Joined as the caller does: the named client with its base address, then WidenClient.
        var services = new ServiceCollection();
        // The base address has no path, so every recorded path starts at /v2. The primary handler
        // replaces the network handler, so nothing leaves the process.
        services.AddHttpClient("Widen", c => c.BaseAddress = new Uri("http://dam.test"))
            .ConfigurePrimaryHttpMessageHandler(() => new RecordingHandler(this));
        services.AddTransient<IWidenClient, WidenClient>();
        _client = services.BuildServiceProvider().GetRequiredService<IWidenClient>();
    }

    [Fact]
    public async Task GetCategories_WithoutParents_ReadsTopLevelCategories()
    {
        _replies.Enqueue("""{"total_count":1,"items":[{"id":"c1","name":"Sales & Marketing","path":"Sales & Marketing","parts":["Sales & Marketing"]}]}""");

        var categories = await _client.GetCategories(null);

        // Even with null parents, the path keeps its trailing slash.
        Assert.Equal("/v2/categories/", _requests.Single());
        var category = Assert.Single(categories);
        Assert.Equal(("c1", "Sales & Marketing"), (category.Id, category.Name));
        Assert.Equal(["Sales & Marketing"], category.Parts);
    }

    [Fact]
    public async Task GetCategories_EscapesEachParentAsPathSegment()
    {
        _replies.Enqueue("""{"total_count":0,"items":[]}""");

        await _client.GetCategories(["Sales & Marketing", "Men's Wear"]);

        // Escapes each parent on its own (space to %20, & to %26, ' to %27) and joins the parents
        // with a literal slash. Escaping the whole path at once would turn that slash into %2F.
        Assert.Equal("/v2/categories/Sales%20%26%20Marketing/Men%27s%20Wear", _requests.Single());
    }

    /// <summary>
    /// The first case sends parameters in the order offset, limit, expand, query, query_category.
    /// Its text is form-encoded, so the space becomes +, and the joined category path has / as %2F
    /// and &amp; as %26. The second case shows that whitespace-only text and an empty path send
    /// neither query parameter.
    /// </summary>
    [Theory]
    [InlineData("red car", "Sales & Marketing/Events", 10, 5,
        "/v2/assets/search?offset=10&limit=5&expand=metadata,thumbnails&query=red+car&query_category=Sales+%26+Marketing%2FEvents")]
    [InlineData(" ", "", 0, 100, "/v2/assets/search?offset=0&limit=100&expand=metadata,thumbnails")]
    public async Task GetAssets_SendsPagingExpandTextAndCategory(string text, string path, int offset, long limit, string expected)
    {
        _replies.Enqueue("""{"total_count":0,"items":[]}""");

        await _client.GetAssets(path.Split('/', StringSplitOptions.RemoveEmptyEntries), "metadata,thumbnails", text, offset, limit);

        Assert.Equal(expected, _requests.Single());
    }

    [Fact]
    public async Task GetAssets_ReadsEverySectionIntoTheModels()
    {
        // The reply's "expanded" object leaves out security, and the asserts on Expanded below
        // depend on that.
        _replies.Enqueue("""
            {"total_count":7,"offset":0,"limit":1,"query":"car","items":[{
              "id":"a1","external_id":"x1","filename":"car.jpg",
              "created_date":"2024-01-02T03:04:05Z","last_update_date":"2024-02-03T00:00:00Z",
              "file_upload_date":null,"deleted_date":null,"released_and_not_expired":true,
              "asset_properties":{"popularity":3,"favorite":true,"cutline_caption":"A car"},
              "file_properties":{"format":"JPEG","format_type":"image","size_in_kbytes":120,
                "image_properties":{"width":800,"height":600,"aspect_ratio":1.333}},
              "metadata":{"fields":{"keywords":["red","car"]}},
              "metadata_info":{"field_set":"Photos","field_set_fields":[{"key":"keywords","field_type":"text","controlled_vocabulary":true,"vocabulary":["red"]}]},
              "security":{"release_date":"2024-01-01T00:00:00Z","expiration_date":null,"asset_groups":["public"]},
              "thumbnails":{"160px":{"url":"http://t/160","valid_until":"2030-01-01T00:00:00Z"}},
              "embeds":{"original":{"url":"http://e/o","html":"<img>","share":"http://s","apps":[]}},
              "expanded":{"asset_properties":true,"file_properties":true,"metadata_info":true,"thumbnails":true},
              "_links":{"download":"http://d","self":"http://self","self_all":"http://all"}}]}
            """);

        // Passes null parents and hands the "all" expand text through as given.
        var response = await _client.GetAssets(null, "all", "car", 0, 1);

        // Limit is compared as a long (1L), while Offset is an int.
        Assert.Equal((7, 0, 1L, "car"), (response.TotalCount, response.Offset, response.Limit, response.Query));
        var asset = Assert.Single(response.Items);
        Assert.Equal(("a1", "x1", "car.jpg"), (asset.Id, asset.ExternalId, asset.Filename));
        // Compares in UTC because the parsed value's kind may be local.
        Assert.Equal(new DateTime(2024, 1, 2, 3, 4, 5, DateTimeKind.Utc), asset.Created.ToUniversalTime());
        Assert.Equal(new DateTime(2024, 2, 3), asset.LastUpdated.ToUniversalTime().Date);
        Assert.False(asset.FileUploadDate.HasValue);
        Assert.True(asset.ReleasedAndNotExpired);
        Assert.Equal((3, true, "A car"), (asset.AssetProperties.Popularity, asset.AssetProperties.Favorite, asset.AssetProperties.CutlineCaption));
        var file = asset.FileProperties;
        Assert.Equal(("JPEG", "image", 120), (file.Format, file.FormatType, file.Size));
        Assert.Equal((800d, 600d, 1.333), (file.ImageProperties.Width, file.ImageProperties.Height, file.ImageProperties.AspectRatio));
        // Metadata field values stay JsonElement, so each keyword is read with GetString.
        Assert.Equal("red", asset.Metadata.Fields.Data["keywords"][0].GetString());
        Assert.Equal("Photos", asset.MetadataInfo.FieldSet);
        var field = Assert.Single(asset.MetadataInfo.FieldSetFields);
        Assert.Equal(("keywords", "text", true), (field.Key, field.FieldType, field.ControlledVocabulary));
        Assert.Equal(["public"], asset.Security.AssetGroups);
        Assert.NotNull(asset.Security.ReleaseDate);
        Assert.Null(asset.Security.ExpirationDate);
        Assert.Equal("http://t/160", asset.Thumbnails["160px"].Url);
        Assert.NotNull(asset.Thumbnails["160px"].ValidUntil);
        Assert.Equal(("http://e/o", "<img>"), (asset.Embeds["original"].Url, asset.Embeds["original"].Html));
        Assert.True(asset.Expanded.AssetProperties && asset.Expanded.MetadataInfo && asset.Expanded.Thumbnails);
        // A section missing from "expanded" reads as false.
        Assert.False(asset.Expanded.Security);
        Assert.Equal(("http://d", "http://all"), (asset.Links.Download, asset.Links.SelfAll));
    }

    [Fact]
    public async Task Scrolling_FollowsEachScrollIdUntilNoItemsAreLeft()
    {
        _replies.Enqueue("""{"scroll_id":"s1","items":[{"id":"a"},{"id":"b"}]}""");
        _replies.Enqueue("""{"scroll_id":"s2","items":[{"id":"c"}]}""");
        // The third, empty batch ends the loop, so no fourth request is made.
        _replies.Enqueue("""{"scroll_id":"s3","items":[]}""");

        var ids = new List<string>();
        var batch = await _client.GetInitialScrollAssets("", 2);
        while (batch.Items.Count > 0)
        {
            ids.AddRange(batch.Items.Select(a => a.Id));
            batch = await _client.GetAssetsByScrolling(batch.ScrollId, "", 2);
        }

        Assert.Equal(["a", "b", "c"], ids);
        // An empty expand is still sent as "expand=". Each scroll request carries the id from the
        // reply before it.
        Assert.Equal([
            "/v2/assets/search?scroll=true&limit=2&expand=",
            "/v2/assets/search/scroll?scroll_id=s1&limit=2&expand=",
            "/v2/assets/search/scroll?scroll_id=s2&limit=2&expand=",
        ], _requests);
    }

    [Fact]
    public async Task GetCategories_ReplyThatIsNotJson_Throws()
    {
        _replies.Enqueue("<html>Bad Gateway</html>");

        // A 200 reply whose body is not JSON surfaces as JsonException from the read, not as an
        // HTTP error.
        await Assert.ThrowsAsync<JsonException>(() => _client.GetCategories(null));
    }

    [Fact]
    public async Task ErrorStatus_ThrowsInsteadOfReadingTheBody()
    {
        _status = HttpStatusCode.Unauthorized;
        // Queues four replies because the handler dequeues on every call, including the failing
        // ones.
        for (var i = 0; i < 4; i++)
        {
            _replies.Enqueue("""{"error":true,"description":"A bearer token is required"}""");
        }

        await Assert.ThrowsAsync<HttpRequestException>(() => _client.GetCategories(null));
        // Uses the method's default offset and limit.
        await Assert.ThrowsAsync<HttpRequestException>(() => _client.GetAssets(null, ""));
        await Assert.ThrowsAsync<HttpRequestException>(() => _client.GetInitialScrollAssets(""));
        await Assert.ThrowsAsync<HttpRequestException>(() => _client.GetAssetsByScrolling("s1", ""));
    }

    /// <summary>
    /// Records each request's path and query and answers with the test's status and the next queued
    /// JSON reply.
    /// </summary>
    private class RecordingHandler(WidenClientTests test) : HttpMessageHandler
    {
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            // Records the path and query of RequestUri, which is absolute here because the base
            // address is already applied.
            test._requests.Add(request.RequestUri.PathAndQuery);
            return Task.FromResult(new HttpResponseMessage(test._status)
            {
                Content = new StringContent(test._replies.Dequeue(), System.Text.Encoding.UTF8, "application/json"),
            });
        }
    }
}
