/*
 * Wraps one page of asset search results, the type every WidenClient asset method returns. Items
 * holds the assets, and ScrollId, when present, is what GetAssetsByScrolling sends as scroll_id to
 * fetch the next page.
 */
using System.Text.Json.Serialization;

namespace Widen.Optimizely.ApiClient.Models;

/// <summary>
/// Relevant Properties for a wrapped response mapped from a successful
/// response to asset list
/// </summary>
public class WidenAssetsResponse
{
    [JsonPropertyName("total_count")]
    public int TotalCount { get; set; }
    [JsonPropertyName("items")]
    public List<WidenAsset> Items { get; set; }
    public string Query { get; set; }
    public string Sort { get; set; }
    [JsonPropertyName("query_explained")]
    public string QueryExplained { get; set; }
    [JsonPropertyName("sort_explained")]
    public string SortExplained { get; set; }
    [JsonPropertyName("scroll_id")]
    public string ScrollId { get; set; }
    [JsonPropertyName("scroll_timeout")]
    public string ScrollTimeout { get; set; }
    [JsonPropertyName("query_syntax_ok")]
    public bool QuerySyntaxOk { get; set; }
    [JsonPropertyName("include_archived")]
    public bool IncludeArchived { get; set; }
    [JsonPropertyName("include_deleted")]
    public bool IncludeDeleted { get; set; }
    [JsonPropertyName("item_type")]
    public string ItemType { get; set; }
    /// <summary>
    /// Nullable, so a body that omits offset or limit leaves null here instead of 0.
    /// </summary>
    public int? Offset { get; set; }
    public long? Limit { get; set; }
}
