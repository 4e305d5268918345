// Stand-in for the Vcp framework's core: application info, DTO bases, the exceptions that become
// 400 and 404 answers, remote stream content and the JSON texts of a localization resource.
using System.Collections.Concurrent;
using System.Text.Json;
using Microsoft.Extensions.Localization;

namespace Ixtetor.Vcp
{
    public interface IApplicationInfoAccessor
    {
        string? ApplicationName { get; }
    }

    public class ApplicationInfoAccessor(Microsoft.Extensions.Hosting.IHostEnvironment environment) : IApplicationInfoAccessor
    {
        public string? ApplicationName => environment.ApplicationName;
    }

    public static class VcpStringExtensions
    {
        public static bool IsNullOrEmpty(this string? value) => string.IsNullOrEmpty(value);
    }

    /// <summary>A message meant for the user.</summary>
    public class UserFriendlyException(string message) : Exception(message);

    public class EntityNotFoundException(Type entityType, object? id) : Exception($"There is no {entityType.Name} {id}.");
}

namespace Ixtetor.Vcp.Validation
{
    public class VcpValidationException(IEnumerable<string> errors) : Exception(string.Join(" ", errors));
}

namespace Ixtetor.Vcp.Application.Dtos
{
    public class EntityDto<TKey>
    {
        public TKey Id { get; set; } = default!;
    }

    public class PagedResultRequestDto
    {
        public int SkipCount { get; set; }
        public int MaxResultCount { get; set; } = 1000;
    }

    public class PagedResultDto<T>(long totalCount, IReadOnlyList<T> items)
    {
        public long TotalCount { get; } = totalCount;
        public IReadOnlyList<T> Items { get; } = items;
    }
}

namespace Ixtetor.Vcp.Content
{
    public interface IRemoteStreamContent : IDisposable
    {
        string? FileName { get; }
        string ContentType { get; }
        Stream GetStream();
    }

    public class RemoteStreamContent(Stream stream, string? fileName, string contentType, long? length, bool disposeStream) : IRemoteStreamContent
    {
        public string? FileName { get; } = fileName;
        public string ContentType { get; } = contentType;
        public long? ContentLength { get; } = length;
        public Stream GetStream() => stream;

        public void Dispose()
        {
            if (disposeStream) stream.Dispose();
        }
    }
}

namespace Ixtetor.Vcp.Localization
{
    public interface ILocalizableString
    {
        LocalizedString Localize(IStringLocalizerFactory factory);
    }

    public class LocalizableString(Type resourceType, string name) : ILocalizableString
    {
        public static LocalizableString Create<TResource>(string name) => new(typeof(TResource), name);
        public LocalizedString Localize(IStringLocalizerFactory factory) => factory.Create(resourceType)[name];
    }

    /// <summary>The resources whose texts scripts read, by name.</summary>
    public class VcpLocalizationOptions
    {
        public Dictionary<string, Type> Resources { get; } = new();
    }

    /// <summary>A resource's texts are the JSON object embedded beside its type (Namespace.Type.json); a missing key is its own text.</summary>
    public class JsonStringLocalizerFactory : IStringLocalizerFactory
    {
        private readonly ConcurrentDictionary<Type, JsonStringLocalizer> _localizers = new();

        public IStringLocalizer Create(Type resourceSource) => _localizers.GetOrAdd(resourceSource, type =>
        {
            using var stream = type.Assembly.GetManifestResourceStream(type.FullName + ".json");
            return new JsonStringLocalizer(stream == null ? new() : JsonSerializer.Deserialize<Dictionary<string, string>>(stream)!);
        });

        public IStringLocalizer Create(string baseName, string location) => new JsonStringLocalizer(new());
    }

    public class JsonStringLocalizer(Dictionary<string, string> texts) : IStringLocalizer
    {
        public LocalizedString this[string name] => texts.TryGetValue(name, out var text) ? new(name, text) : new(name, name, true);

        public LocalizedString this[string name, params object[] arguments] => new(name, string.Format(this[name], arguments));

        public IEnumerable<LocalizedString> GetAllStrings(bool includeParentCultures) => texts.Select(t => new LocalizedString(t.Key, t.Value));
    }
}
