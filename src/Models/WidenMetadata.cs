/*
 * Holds an asset's metadata values together with the description of the field set they belong to.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Widen.Optimizely.ApiClient.Models;

public class WidenMetadata
{
    public WidenFields Fields { get; set; }
}

public class WidenFields
{
    /// <summary>
    /// With no other members, every key under fields lands here as a raw JsonElement, so callers
    /// must check each element's ValueKind before reading it.
    /// </summary>
    [JsonExtensionData]
    public Dictionary<string, JsonElement> Data { get; set; }
}

public class WidenMetadataInfo
{
    [JsonPropertyName("field_set")]
    public string FieldSet { get; set; }
    [JsonPropertyName("field_set_fields")]
    public List<WidenFieldSetField> FieldSetFields { get; set; }
}

public class WidenFieldSetField
{
    public string Key { get; set; }
    public string Label { get; set; }
    public string Type { get; set; }
    [JsonPropertyName("field_type")]
    public string FieldType { get; set; }
    [JsonPropertyName("controlled_vocabulary")]
    public bool ControlledVocabulary { get; set; }
    public bool Required { get; set; }
    public bool Editable { get; set; }
    public List<string> Vocabulary { get; set; }
}
