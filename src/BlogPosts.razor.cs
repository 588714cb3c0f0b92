/*
 * Renders a grid of blog post cards with previous and next buttons. On first initialization it
 * downloads a newline-separated list of markdown file names and sorts it into a static array that
 * all instances share. Every parameter set computes the index range for the current Page. It then
 * either reuses a static per-page cache or streams posts one at a time from their markdown files,
 * re-rendering after each post. The buttons change Page and report it through PageChanged; the new
 * page loads only when parameters are set again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Http;
using Microsoft.Extensions.Logging;

namespace Blog
{
    public class BlogPosts : ComponentBase
    {
        /// <summary>
        /// Zero-based page index; page 0 shows the first OnPage links of the newest-first list.
        /// </summary>
        [Parameter] public int Page { get; set; }
        /// <summary>
        /// Posts per page, expected to be positive because it divides the link count in
        /// OnParametersSetAsync.
        /// </summary>
        [Parameter] public int OnPage { get; set; }
        [Parameter] public EventCallback<int> PageChanged { get; set; }

        [Inject] private IBlogPostFactory _blogPostFactory { get; set; } = default!;
        [Inject] private NavigationManager _navManager { get; set; } = default!;
        [Inject] private HttpClient _http { get; set; } = default!;
        [Inject] private IEventLogger<BlogPosts> _logger { get; set; } = default!;

        [Parameter] public string ButtonClasses { get; set; } = "block border-2 border-transparent rounded py-1 px-4 font-semibold";
        [Parameter] public string ActiveClasses { get; set; } = "text-blue-400 hover:border-blue-400";
        [Parameter] public string InactiveClasses { get; set; } = "text-gray-400 hover:border-gray-400 cursor-not-allowed";
        [Parameter] public string PreviousText { get; set; } = "← Previous";
        [Parameter] public string NextText { get; set; } = "Next →";

        private List<Post> _pageContent = new();
        /// <summary>
        /// Index of the final page, for example 25 links at 10 per page gives Ceiling(2.5) - 1 = 2;
        /// with no links it is -1.
        /// </summary>
        private int lastPage;
        /// <summary>
        /// Half-open range [startIndex, endIndex) into _links for the current page.
        /// </summary>
        private int startIndex, endIndex;

        /// <summary>
        /// Shared by every instance and filled once; an empty array means the list has not been
        /// loaded yet.
        /// </summary>
        private static PagedPostLink[] _links = Array.Empty<PagedPostLink>();
        /// <summary>
        /// Keyed by page number alone, so each entry holds whatever OnPage was in effect when it
        /// was filled.
        /// </summary>
        private static Dictionary<int, List<Post>> _pageContentCache = new();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "flex flex-wrap -mx-4");

            for (var index = 0; index < _pageContent.Count; index++)
            {
                var post = _pageContent[index];
                // The first card takes the full row and later cards take half a row on large
                // screens.
                var width = index == 0 ? "" : "lg:w-1/2";

                builder.OpenElement(2, "div");
                builder.AddAttribute(3, "class", "w-full " + width + " px-4 mb-6 lg:mb-0 py-3");

                builder.OpenElement(4, "div");
                builder.AddAttribute(5, "class", "h-full pb-8 rounded shadow-lg bg-white flex-col");

                builder.OpenElement(6, "a");
                builder.AddAttribute(7, "href", _navManager.ToAbsoluteUri("/post/" + post.File).ToString());
                builder.AddAttribute(8, "class", "cursor-pointer");

                if (!string.IsNullOrWhiteSpace(post.ImageUrl))
                {
                    // A value starting with "http" (which also matches "https") is used as given;
                    // anything else resolves under /markdown/.
                    var imageSource = post.ImageUrl.StartsWith("http", StringComparison.OrdinalIgnoreCase)
                        ? post.ImageUrl
                        : _navManager.ToAbsoluteUri("/markdown/" + post.ImageUrl).ToString();

                    builder.OpenElement(9, "img");
                    builder.AddAttribute(10, "class", "block object-cover w-full rounded-t h-64 ");
                    builder.AddAttribute(11, "alt", post.Title);
                    builder.AddAttribute(12, "src", imageSource);
                    builder.CloseElement();
                }

                builder.OpenElement(13, "div");
                builder.AddAttribute(14, "class", "px-4 py-1");

                if (!string.IsNullOrWhiteSpace(post.Topic))
                {
                    builder.OpenElement(15, "p");
                    builder.AddAttribute(16, "class", "pt-1 break-words text-lg text-red-400 font-semibold");
                    builder.AddContent(17, post.Topic);
                    builder.CloseElement();

                    builder.OpenElement(18, "p");
                    builder.AddAttribute(19, "class", "markdown-body pt-0 -my-2 break-words text-2xl font-bold");
                    // The title is inserted as raw markup, not as escaped text.
                    builder.AddContent(20, (MarkupString)post.Title);
                    builder.CloseElement();
                }
                else
                {
                    builder.OpenElement(21, "p");
                    builder.AddAttribute(22, "class", "markdown-body pt-1 break-words text-2xl font-bold");
                    builder.AddContent(23, (MarkupString)post.Title);
                    builder.CloseElement();
                }

                builder.OpenElement(24, "p");
                builder.AddAttribute(25, "class", "markdown-body mt-4 break-words");
                builder.AddContent(26, (MarkupString)post.DescriptionHtml);
                builder.CloseElement();

                // Closes, in order, the text div, the anchor, the card div and the column div
                // opened for this post.
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.CloseElement();

            builder.OpenElement(27, "div");
            builder.AddAttribute(28, "class", "container mx-auto mt-3");

            builder.OpenElement(29, "div");
            builder.AddAttribute(30, "class", "flex justify-between");

            builder.OpenElement(31, "a");
            builder.AddAttribute(32, "class", ButtonClasses + " " + (HasPrevious ? ActiveClasses : InactiveClasses));
            // The anchors have no href, and the default action is suppressed so a click only runs
            // the handler.
            builder.AddEventPreventDefaultAttribute(33, "onclick", true);
            builder.AddAttribute(34, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, PreviousPageAsync));
            builder.AddContent(35, PreviousText);
            builder.CloseElement();

            builder.OpenElement(36, "a");
            builder.AddAttribute(37, "class", ButtonClasses + " " + (HasNext ? ActiveClasses : InactiveClasses));
            builder.AddEventPreventDefaultAttribute(38, "onclick", true);
            builder.AddAttribute(39, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, NextPageAsync));
            builder.AddContent(40, NextText);
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
        }

        protected override async Task OnInitializedAsync()
        {
            _logger.LogInformation("BlogPosts.OnInitializedAsync");

            if (_links.Length == 0)
            {
                // A failure is rethrown, so _links stays empty and a later initialization tries
                // the fetch again.
                var links = await GetPostLinksAsync().ConfigureAwait(false);

                // Links are sorted newest first by the four-character prefix of the file name; a
                // name that does not start with a number, or is shorter than four characters, gets
                // 9999 and so sorts first.
                _links = links
                    .Select(x => new PagedPostLink
                    {
                        Filename = x.Trim().TrimEnd(".md", StringComparison.OrdinalIgnoreCase),
                        Order = x.Length >= 4 && int.TryParse(x[..4], out var order) ? order : 9999
                    })
                    .OrderByDescending(x => x.Order)
                    .ToArray();
            }
        }

        // If there are more elements after the elements on our current $Page
        private bool HasPrevious => lastPage > Page;

        // If there are elements before our $Page
        private bool HasNext => Page > 0 && lastPage > 0;

        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();

            _logger.LogInformation("BlogPosts.OnParametersSet {Page}", Page);

            // Example with 25 links, OnPage 10 and Page 2: lastPage = 2, startIndex = Min(20, 24)
            // = 20, endIndex = Min(30, 25) = 25. A Page past the end, such as 5, is clamped to
            // [24..25) and shows the last post.
            lastPage = (int)Math.Ceiling((double)_links.Length / OnPage) - 1;
            startIndex = Math.Min((int)Math.Floor(Page * (double)OnPage), _links.Length - 1);
            endIndex = Math.Min((Page * OnPage) + OnPage, _links.Length);

            _logger.LogInformation("Showing range [{startIndex}..{endIndex}) on page {Page} / {LastPage}", startIndex, endIndex, Page, lastPage);
            
            // With no links, startIndex and lastPage are -1, so nothing below may use them.
            if (_links.Length == 0)
            {
                return;
            }

            if (_pageContentCache.TryGetValue(Page, out var list))
            {
                _pageContent = list;
                return;
            }

            // The list and page are kept locally, so a load that is overtaken by a change of page
            // still fills and caches only its own page.
            var page = Page;
            // The new list is put in the field before loading, so renders during the loop show the
            // posts fetched so far.
            var pageContent = _pageContent = new List<Post>(OnPage);

            // Posts are fetched one after another, not in parallel.
            await foreach (var post in GetBlogPostsAsync(startIndex..endIndex).ConfigureAwait(false))
            {
                pageContent.Add(post);
                // Each arriving post triggers a render, so cards appear one by one.
                StateHasChanged();
            }

            // Added only after the whole range has been enumerated; a failed fetch throws before
            // this, so a partial page is never cached. A second load of the same page stores the
            // same posts again.
            _pageContentCache[page] = pageContent;
        }

        private async Task<string[]> GetPostLinksAsync()
        {
            // Declared outside the try block so the catch block can log it; it stays empty if the
            // failure comes before the assignment.
            var url = "";

            try
            {
                url = _navManager.BaseUri + "content.txt";

                // The browser cache is bypassed so the current list is always read from the
                // server.
                using var request = new HttpRequestMessage(HttpMethod.Get, url)
                    .SetBrowserRequestCache(BrowserRequestCache.NoCache);

                using var response = await _http.SendAsync(request).ConfigureAwait(false);

                var value = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

                // Splitting on '\n' and then trimming also removes the '\r' that ends CRLF lines.
                var result = value?
                    .Split('\n', StringSplitOptions.RemoveEmptyEntries)
                    .Select(x => x.Trim())
                    .ToArray() ?? Array.Empty<string>();

                _logger.DebugEvent(nameof(GetPostLinksAsync), new
                {
                    Result = result
                });

                return result;
            }
            catch (Exception e)
            {
                _logger.CriticalEvent(e, nameof(GetPostLinksAsync), new 
                {
                    Url = url
                });
                Console.Error.WriteLine("Can't get content.txt");
                // Rethrown so that OnInitializedAsync also fails and _links is not set.
                throw;
            }
        }

        /// <summary>
        /// Walks the half-open range and yields each post as soon as it is loaded; a null post is
        /// skipped, so a page can hold fewer than OnPage posts.
        /// </summary>
        private async IAsyncEnumerable<Post> GetBlogPostsAsync(Range range)
        {
            for (var i = range.Start.Value; i < range.End.Value; i++)
            {
                var post = await GetBlogPostAsync(_links[i].Filename).ConfigureAwait(false);

                if (post is null)
                {
                    continue;
                }

                yield return post;
            }
        }

        /// <summary>
        /// Reads /markdown/{filename}.md as text and builds the Post through the factory. An error
        /// is logged and rethrown, which ends the enumeration in OnParametersSetAsync before the
        /// page is cached.
        /// </summary>
        private async Task<Post> GetBlogPostAsync(string filename)
        {
            try
            {
                var url = _navManager.ToAbsoluteUri($"/markdown/{filename}.md");
                var markdown = await _http.GetStringAsync(url.ToString()).ConfigureAwait(false);

                return _blogPostFactory.FromMarkdown(markdown, filename ?? "");
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Can't show post with name: \"{PostName}\"", filename ?? "null");
                Console.Error.WriteLine("Can't get blog post");
                throw;
            }
        }

        /// <summary>
        /// Because _links is ordered newest first, "previous" moves to a higher page index, toward
        /// older posts.
        /// </summary>
        private Task PreviousPageAsync()
        {
            if (!HasPrevious)
            {
                return Task.CompletedTask;
            }

            Page += 1;

            // Only Page and the button states change here; the posts for the new page load in
            // OnParametersSetAsync when parameters arrive again.
            return PageChanged.InvokeAsync(Page);
        }

        /// <summary>
        /// "Next" moves toward page 0, where the newest posts are.
        /// </summary>
        private Task NextPageAsync()
        {
            if (!HasNext)
            {
                return Task.CompletedTask;
            }
            
            Page -= 1;

            return PageChanged.InvokeAsync(Page);
        }
    }
}
