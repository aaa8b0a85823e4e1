/*
 * Calls the Widen REST endpoints through the named HttpClient "Widen" and turns the JSON replies
 * into the model classes. Every URL is relative, so that named client needs a BaseAddress. Each
 * call checks the status code before reading the body. Scrolling takes two calls:
 * GetInitialScrollAssets opens the scroll, and GetAssetsByScrolling continues with the ScrollId it
 * returned.
 */
using System.Net.Http.Json;
using System.Text;
using System.Web;
using Widen.Optimizely.ApiClient.Models;

namespace Widen.Optimizely.ApiClient;

public class WidenClient : IWidenClient
{
    private const string _categoriesEndpoint = "/v2/categories/";
    private const string _searchAssetsEndpoint = "/v2/assets/search";
    private const string _listAssetsByScrollingEndpoint = "/v2/assets/search/scroll";
    private readonly IHttpClientFactory _clientFactory;

    public WidenClient(IHttpClientFactory clientFactory)
    {
        _clientFactory = clientFactory;
    }

    public async Task<List<WidenCategory>> GetCategories(IList<string> parents)
    {
        var httpClient = _clientFactory.CreateClient("Widen");
        var url = _categoriesEndpoint;

        if (parents != null && parents.Any())
        {
            // Each name is escaped on its own and then joined by real slashes, so ["Brand", "Logos
            // & Icons"] gives /v2/categories/Brand/Logos%20%26%20Icons.
            url += string.Join("/", parents.Select(Uri.EscapeDataString));
        }

        // An error status throws HttpRequestException; a non-JSON body throws JsonException.
        var response = await httpClient.GetAsync(url).ConfigureAwait(false);
        response.EnsureSuccessStatusCode();
        var responseObject = await response.Content
            .ReadFromJsonAsync<WidenCategoryResponse>()
            .ConfigureAwait(false);

        // Null when the body is the JSON literal null.
        return responseObject?.Items;
    }

    public async Task<WidenAssetsResponse> GetAssets(IList<string> parents, string expand, string searchText = "", int offset = 0, long limit = 100)
    {
        var httpClient = _clientFactory.CreateClient("Widen");
        var sbUrl = new StringBuilder($"{_searchAssetsEndpoint}?offset={offset}&limit={limit}&expand={expand}");
        if (!string.IsNullOrWhiteSpace(searchText))
        {
            // Whitespace-only text adds no query at all; UrlEncode turns spaces into +, so "red
            // car" becomes query=red+car.
            sbUrl.Append($"&query={HttpUtility.UrlEncode(searchText)}");
        }
        if (parents != null && parents.Any())
        {
            // The category path travels as one value: each name is encoded alone and joined by an
            // encoded slash, so ["Brand", "Logos"] gives query_category=Brand%2FLogos.
            sbUrl.Append($"&query_category={string.Join("%2F", parents.Select(HttpUtility.UrlEncode))}");
        }

        var url = sbUrl.ToString();
        var response = await httpClient.GetAsync(url).ConfigureAwait(false);
        response.EnsureSuccessStatusCode();
        return await response.Content
            .ReadFromJsonAsync<WidenAssetsResponse>()
            .ConfigureAwait(false);
    }

    public async Task<WidenAssetsResponse> GetInitialScrollAssets(string expand, long limit = 100)
    {
        var httpClient = _clientFactory.CreateClient("Widen");
        // Sends scroll=true with no offset, query or category filter.
        var url = $"{_searchAssetsEndpoint}?scroll=true&limit={limit}&expand={expand}";

        var response = await httpClient.GetAsync(url).ConfigureAwait(false);
        response.EnsureSuccessStatusCode();
        return await response.Content
            .ReadFromJsonAsync<WidenAssetsResponse>()
            .ConfigureAwait(false);
    }

    public async Task<WidenAssetsResponse> GetAssetsByScrolling(string scrollId, string expand, long limit = 100)
    {
        var httpClient = _clientFactory.CreateClient("Widen");
        // scrollId is the ScrollId of the previous scroll response.
        var url = $"{_listAssetsByScrollingEndpoint}?scroll_id={scrollId}&limit={limit}&expand={expand}";

        var response = await httpClient.GetAsync(url).ConfigureAwait(false);
        response.EnsureSuccessStatusCode();
        return await response.Content
            .ReadFromJsonAsync<WidenAssetsResponse>()
            .ConfigureAwait(false);
    }
}
