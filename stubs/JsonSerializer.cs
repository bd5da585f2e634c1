// Stand-in for Umbraco.Infrastructure's JSON serializer (not served), over System.Text.Json.
using System.Text.Json;
using System.Text.Json.Nodes;
using Umbraco.Cms.Core.Serialization;

namespace Solroren.Content.Stubs;

public class SystemTextJsonSerializer : IJsonSerializer
{
    public string Serialize(object? input) => JsonSerializer.Serialize(input);

    public T? Deserialize<T>(string input) => JsonSerializer.Deserialize<T>(input);

    public T? DeserializeSubset<T>(string input, string key)
        => JsonNode.Parse(input)?[key] is { } node ? node.Deserialize<T>() : default;
}
