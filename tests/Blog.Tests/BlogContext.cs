using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Bunit;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace Blog.Tests;

/// <summary>
/// A test context with the services of Program.ConfigureServices, and an HttpClient over the
/// test files below, answered at once so that components go on on the renderer's thread.
/// </summary>
public class BlogContext : BunitContext
{
    /// <summary>
    /// content.txt lists nine posts, 0001-post to 0009-post; post 9's image is an absolute address.
    /// </summary>
    public static readonly Dictionary<string, string> TestFiles = Enumerable.Range(1, 9).ToDictionary(
        i => $"/markdown/{i:0000}-post.md",
        i => $"---\ntitle: Post {i}\ntopic: Topic {i}\nimg: {(i == 9 ? "https://localhost/9.png" : i + ".png")}\n---\nTeaser {i}\n<!-- </spoiler> -->\nBody {i}\n```csharp\nvar x = {i};\n```\n");

    static BlogContext()
    {
        TestFiles["/content.txt"] = string.Join("\n", Enumerable.Range(1, 9).Select(i => $"{i:0000}-post.md"));
        TestFiles["/markdown/broken.md"] = "---\nunknown: key\n---\nBody";
    }

    /// <summary>
    /// This test's copy of the files, which it may change.
    /// </summary>
    public Dictionary<string, string> Files { get; } = new(TestFiles);

    public List<string> Requests { get; } = new();

    public BlogContext()
    {
        // BlogPosts keeps the post list and loaded pages in static fields; each test starts without them.
        typeof(BlogPosts).GetField("_links", BindingFlags.NonPublic | BindingFlags.Static)!.SetValue(null, Array.Empty<PagedPostLink>());
        ((IDictionary)typeof(BlogPosts).GetField("_pageContentCache", BindingFlags.NonPublic | BindingFlags.Static)!.GetValue(null)!).Clear();
        JSInterop.Mode = JSRuntimeMode.Loose;
        Program.ConfigureServices(Services, "http://localhost/", new ConfigurationBuilder().Build());
        Services.AddScoped(_ => new HttpClient(new FilesHandler(this)) { BaseAddress = new Uri("http://localhost/") });
    }

    private class FilesHandler : HttpMessageHandler
    {
        private readonly BlogContext _context;

        public FilesHandler(BlogContext context) => _context = context;

        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var path = request.RequestUri!.AbsolutePath;
            _context.Requests.Add(path);
            return Task.FromResult(_context.Files.TryGetValue(path, out var text)
                ? new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent(text) }
                : new HttpResponseMessage(HttpStatusCode.NotFound) { Content = new StringContent("Not found") });
        }
    }
}
