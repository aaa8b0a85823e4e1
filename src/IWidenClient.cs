/*
 * Declares the Widen API calls: category listing, paged asset search, and a two-step scroll in
 * which a response's ScrollId drives the next request.
 */
using Widen.Optimizely.ApiClient.Models;

namespace Widen.Optimizely.ApiClient;

public interface IWidenClient
{
    Task<List<WidenCategory>> GetCategories(IList<string> parents);
    Task<WidenAssetsResponse> GetAssets(IList<string> parents, string expand, string searchText = "", int offset = 0, long limit = 100);
    Task<WidenAssetsResponse> GetInitialScrollAssets(string expand, long limit = 100);
    Task<WidenAssetsResponse> GetAssetsByScrolling(string scrollId, string expand, long limit = 100);
}
