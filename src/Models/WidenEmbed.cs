namespace Widen.Optimizely.ApiClient.Models;

public class WidenEmbed
{
    public string Html { get; set; }
    public string Url { get; set; }
    public string Share { get; set; }
    /// <summary>
    /// Also exist for imaging tool endpoints
    /// </summary>
    public List<object> Apps { get; set; }
}
