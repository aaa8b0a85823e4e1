/*
 * Describes one asset from an asset search reply, for System.Text.Json to fill. Snake_case keys
 * are mapped with JsonPropertyName. The other properties rely on the case-insensitive matching
 * that ReadFromJsonAsync uses by default, so "id" fills Id. Nested classes mirror the JSON
 * sections, and any section missing from the body stays null.
 */
using System.Text.Json.Serialization;

namespace Widen.Optimizely.ApiClient.Models;

/// <summary>
/// Relevant Properties for a single Widen asset mapped from the search assets response sample
/// </summary>
public class WidenAsset
{
    public string Id { get; set; }
    [JsonPropertyName("external_id")]
    public string ExternalId { get; set; }
    public string Filename { get; set; }
    /// <summary>
    /// Non-nullable, so a missing created_date leaves DateTime.MinValue and a JSON null throws
    /// JsonException; the nullable dates below take both as null.
    /// </summary>
    [JsonPropertyName("created_date")]
    public DateTime Created { get; set; }
    [JsonPropertyName("last_update_date")]
    public DateTime LastUpdated { get; set; }
    [JsonPropertyName("file_upload_date")]
    public DateTime? FileUploadDate { get; set; }
    [JsonPropertyName("deleted_date")]
    public DateTime? DeletedDate { get; set; }
    [JsonPropertyName("released_and_not_expired")]
    public bool ReleasedAndNotExpired { get; set; }
    [JsonPropertyName("asset_properties")]
    public WidenAssetProperties AssetProperties { get; set; }
    [JsonPropertyName("file_properties")]
    public WidenFileProperties FileProperties { get; set; }
    public WidenMetadata Metadata { get; set; }
    [JsonPropertyName("metadata_info")]
    public WidenMetadataInfo MetadataInfo { get; set; }
    public WidenSecurity Security { get; set; }
    /// <summary>
    /// Keys are the JSON object's own names, so each thumbnail is looked up by the name the
    /// response gives it.
    /// </summary>
    public Dictionary<string, WidenAssetThumbnail> Thumbnails { get; set; }
    public Dictionary<string, WidenEmbed> Embeds { get; set; }
    /// <summary>
    /// Each flag matches one section name in the expand list, for example file_properties for
    /// FileProperties.
    /// </summary>
    public WidenExpanded Expanded { get; set; }
    /// <summary>
    /// The JSON key has a leading underscore, so it binds only through this attribute.
    /// </summary>
    [JsonPropertyName("_links")]
    public WidenAssetLinks Links { get; set; }
}

public class WidenAssetProperties
{
    public int Popularity { get; set; }
    public bool Favorite { get; set; }
    [JsonPropertyName("cutline_caption")]
    public string CutlineCaption { get; set; }
}

public class WidenSecurity
{
    [JsonPropertyName("release_date")]
    public DateTime? ReleaseDate { get; set; }
    [JsonPropertyName("expiration_date")]
    public DateTime? ExpirationDate { get; set; }
    [JsonPropertyName("asset_groups")]
    public List<string> AssetGroups { get; set; }
}

/// <summary>
/// Objects from the "expand" URL parameter
/// </summary>
public class WidenExpanded
{
    [JsonPropertyName("asset_properties")]
    public bool AssetProperties { get; set; }
    public bool Embeds { get; set; }
    [JsonPropertyName("file_properties")]
    public bool FileProperties { get; set; }
    public bool Metadata { get; set; }
    [JsonPropertyName("metadata_info")]
    public bool MetadataInfo { get; set; }
    [JsonPropertyName("metadata_vocabulary")]
    public bool MetadataVocabulary { get; set; }
    public bool Security { get; set; }
    public bool Thumbnails { get; set; }
}

/// <summary>
/// Direct link properties
/// </summary>
public class WidenAssetLinks
{
    public string Download { get; set; }
    public string Self { get; set; }
    [JsonPropertyName("self_all")]
    public string SelfAll { get; set; }
}

public class WidenAssetThumbnail
{
    public string Url { get; set; }
    /// <summary>
    /// Nullable, so a thumbnail sent without valid_until deserializes with null.
    /// </summary>
    [JsonPropertyName("valid_until")]
    public DateTime? ValidUntil { get; set; }
}
