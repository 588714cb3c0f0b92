using System;
using System.Threading.Tasks;
using Blog;
using BrowserInterop;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Logging;

namespace Blog;

/// <summary>
/// Embeds the utteranc.es comment iframe for a GitHub repo; without a Repo nothing renders at all.
/// </summary>
public class Utterances : ComponentBase
{
    [Parameter] public string Theme { get; set; } = "github-light";
    [Parameter] public string IssueTitle { get; set; } = "Unknown";
    [Parameter] public string Repo { get; set; } = "";
    [Parameter] public string Description { get; set; } = "";
    [Inject] private Microsoft.JSInterop.IJSRuntime _jsRuntime { get; set; } = null!;
    [Inject] private ILogger<Utterances> _logger { get; set; } = null!;
    [Inject] private IUtterancesInterop _js { get; set; } = null!;
    [Inject] private NavigationManager _navManager { get; set; } = null!;

    private ElementReference _iframeContainer;
    private string? _token;
    private bool _resizeSubscribed;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // An empty repo renders nothing, so the element reference stays unset until a repo is
        // given.
        if (string.IsNullOrWhiteSpace(Repo))
            return;

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "utterances");
        builder.AddElementReferenceCapture(2, element => _iframeContainer = element);
        builder.AddMarkupContent(3, "\r\n    ");
        builder.OpenElement(4, "iframe");
        builder.AddAttribute(5, "class", "utterances-frame");
        builder.AddAttribute(6, "title", "Comments");
        builder.AddAttribute(7, "scrolling", "no");
        builder.AddAttribute(8, "src", GetUrl());
        builder.CloseElement();
        builder.AddMarkupContent(9, "\r\n");
        builder.CloseElement();
        builder.AddMarkupContent(10, "\r\n");
    }

    /// <summary>
    /// Builds the iframe URL; the page address and the title are encoded here, the other values are
    /// appended as they are, so callers must encode them, as Description is encoded by the post page.
    /// </summary>
    private string GetUrl()
    {
        var url = "https://utteranc.es/utterances.html?url=" + Uri.EscapeDataString(_navManager.Uri)
                                                + "&origin=" + _navManager.BaseUri
                                                + "&issue-term=title"
                                                + "&title=" + Uri.EscapeDataString(IssueTitle)
                                                + "&repo=" + Repo
                                                + "&theme=" + Theme
                                                + "&description=" + Description;
        // authentification
        if (!string.IsNullOrWhiteSpace(_token))
            url += "&token=" + _token;
        return url;
    }

    /// <summary>
    /// A token passed as the "utterances" query parameter is kept for the iframe URL and then
    /// stripped from the address bar.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        await base.OnParametersSetAsync().ConfigureAwait(true);
        if (_navManager.TryParseQueryParameter("utterances", out string? token))
        {
            // we have to use ?utterances="github-token"
            // because path parameters create a redirect from server
            // and after redirect from redirect chalenge again cause a loop here
            // so, something like
            // GET /mypath/something/edit?utterances="github-token" HTTP-1.1
            // another option is to use custom request header,
            // but I didn't find a simple solution to set it for GET navigation requests
            // from Blazor
            // service worker can be an option, but as I remember, it doesn't work
            // with authentification / cookies
            _token = token ?? "";
            // remove token after authentification
            var js = await _jsRuntime.Window().ConfigureAwait(false);
            // Cuts from "&utterances", or "?utterances" when the token is the first query parameter,
            // to the end, so any parameters after it are dropped too.
            var tokenPartIndex = _navManager.Uri.IndexOf("&utterances");
            if (tokenPartIndex < 0)
                tokenPartIndex = _navManager.Uri.IndexOf("?utterances");
            if (tokenPartIndex > 0)
            {
                var cleanUri = _navManager.Uri.Substring(0, tokenPartIndex);
                await js.History.ReplaceState(title: IssueTitle, url: new(cleanUri)).ConfigureAwait(false);
            }
        }
    }

    /// <summary>
    /// Resize subscription needs the rendered element, so it waits for the first render with a Repo
    /// and runs once.
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        await base.OnAfterRenderAsync(firstRender).ConfigureAwait(false);
        if (_resizeSubscribed || string.IsNullOrWhiteSpace(Repo))
            return;
        _resizeSubscribed = true;
        await _js.ResizeSubscribeAsync(_iframeContainer).ConfigureAwait(false);
    }
}
