/*
 * Contract that converts markdown text into an HTML string.
 */
using Markdig;

namespace Blog;

public interface IMarkdownRenderer
{
    string RenderToHtml(string markdown);
}
