/*
 * Unit tests of parsing. BlogPostFactory is checked on front matter, teaser and body. ParseQuery
 * and TryParseQueryParameter are checked on query strings.
 */
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Blog.Tests;

public class BlogPostFactoryTests
{
    private readonly BlogPostFactory _factory = new(new MarkdownRenderer());

    [Fact]
    public void FrontMatterFillsTitleTopicAndImageAndStaysOutOfTheBody()
    {
        // The front-matter lines fill Title, Topic and ImageUrl. File is the name passed in, and
        // Html holds only the text after the closing "---".
        var post = _factory.FromMarkdown("---\ntitle: Hello\ntopic: News\nimg: a.png\n---\nBody", "0001-hello");

        Assert.Equal(("Hello", "News", "a.png", "0001-hello"), (post.Title, post.Topic, post.ImageUrl, post.File));
        Assert.Equal("<p>Body</p>\n", post.Html);
    }

    [Fact]
    public void TeaserIsTheTextBeforeTheSpoilerMarkerAfterTheFrontMatter()
    {
        // The marker is found even when it is upper case.
        var post = _factory.FromMarkdown("---\ntitle: Hello\n---\nTeaser\n<!-- </SPOILER> -->\nRest", "x");

        Assert.Equal("<p>Teaser</p>\n", post.DescriptionHtml);

        // With no closing "---" there is no front matter, so Title is empty. The teaser is
        // everything before the marker, opening lines included.
        var unclosed = _factory.FromMarkdown("---\ntitle: Hello\nTeaser\n<!-- </SPOILER> -->\nRest", "x");
        Assert.Equal("", unclosed.Title);
        Assert.Equal(_factory.FromMarkdown("---\ntitle: Hello\nTeaser\n", "x").Html, unclosed.DescriptionHtml);
    }

    [Fact]
    public void WithoutSpoilerMarkerTheTeaserIsTheFirst200Characters()
    {
        // There are 203 characters and no marker, so the teaser keeps the first 200.
        var post = _factory.FromMarkdown(new string('a', 200) + "bbb", "x");

        Assert.Equal("<p>" + new string('a', 200) + "</p>\n", post.DescriptionHtml);
    }

    [Fact]
    public void TextUnderNineCharactersSkipsFrontMatterAndTeaser()
    {
        // This text is eight characters long. Title and teaser stay empty, but the body is still
        // rendered.
        var post = _factory.FromMarkdown("---\nb: 1", "x");

        Assert.Equal(("", ""), (post.Title, post.DescriptionHtml));
        Assert.NotEmpty(post.Html);
    }
}

public class QueryTests
{
    [Fact]
    public void ParseQuerySplitsPairsUnescapesAndCollectsRepeatedNames()
    {
        // Both "a" values are collected. "b" without "=" gets an empty value, and the empty pair
        // between "&&" is skipped. Only the first "=" splits, giving "x=y". "+" and "%20" both
        // become spaces. That leaves four names; a lone "?" gives null.
        var query = UriHelperExtensions.ParseQuery("?a=1&a=2&b&&c=x=y&d+e=f%20g")!;

        Assert.Equal(new[] { "1", "2" }, query["a"].ToArray());
        Assert.Equal("", query["b"]);
        Assert.Equal("x=y", query["c"]);
        Assert.Equal("f g", query["d e"]);
        Assert.Equal(4, query.Count);
        Assert.Null(UriHelperExtensions.ParseQuery("?"));
    }

    [Fact]
    public void QueryParameterCountsOnlyWhenGivenOnce()
    {
        using var context = new BunitContext();
        var navigation = context.Services.GetRequiredService<NavigationManager>();

        // A missing query and a repeated name both return false; only "b", given once, returns its
        // value.
        Assert.False(navigation.TryParseQueryParameter("a", out _));
        navigation.NavigateTo("/post/x?a=1&a=2&b=3");
        Assert.False(navigation.TryParseQueryParameter("a", out _));
        Assert.True(navigation.TryParseQueryParameter("b", out var b));
        Assert.Equal("3", b);
    }
}
