using System.Text.Json.Serialization;

namespace Widen.Optimizely.ApiClient.Models;

/// <summary>
/// Relevant Properties for a wrapped response mapped from a successful
/// response to category list
/// </summary>
public class WidenCategoryResponse
{
    /// <summary>
    /// Counts the categories under the requested parent, not the whole tree.
    /// </summary>
    [JsonPropertyName("total_count")]
    public int TotalCount { get; set; }
    public List<WidenCategory> Items { get; set; }
}

/// <summary>
/// Relevant Properties for a category item mapped from the category list sample
/// </summary>
public class WidenCategory
{
    public string Id { get; set; }
    public string Name { get; set; }
    public string Path { get; set; }
    /// <summary>
    /// Path split into its segments, which GetCategories and GetAssets accept as parents.
    /// </summary>
    public List<string> Parts { get; set; }
}
