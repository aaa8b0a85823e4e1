/*
 * Describes an asset's file format, size and dimensions; the image and video sections are separate
 * objects, and either stays null when absent.
 */
using System.Text.Json.Serialization;

namespace Widen.Optimizely.ApiClient.Models;

public class WidenFileProperties
{
    public string Format { get; set; }
    [JsonPropertyName("format_type")]
    public string FormatType { get; set; }
    [JsonPropertyName("size_in_kbytes")]
    public int Size { get; set; }
    [JsonPropertyName("image_properties")]
    public WidenImageProperties ImageProperties { get; set; }
    [JsonPropertyName("video_properties")]
    public WidenVideoProperties VideoProperties { get; set; }
}

public class WidenImageProperties
{
    public double? Width { get; set; }
    public double? Height { get; set; }
    [JsonPropertyName("aspect_ratio")]
    public double AspectRatio { get; set; }
}

/// <summary>
/// Inherits Width, Height and AspectRatio, so video dimensions read the same way as image ones and
/// only Duration is added.
/// </summary>
public class WidenVideoProperties : WidenImageProperties
{
    public double Duration { get; set; }
}
