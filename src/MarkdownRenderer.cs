/*
 * Renders markdown to HTML with Markdig's advanced extensions and YAML front-matter support, using
 * one static pipeline built once and shared.
 */
using Markdig;

namespace Blog
{
    public class MarkdownRenderer : IMarkdownRenderer
    {
        private static readonly MarkdownPipeline _pipeline = new MarkdownPipelineBuilder()
            .UseAdvancedExtensions()
            .UseYamlFrontMatter()
            .Build();

        public string RenderToHtml(string markdown) => Markdown.ToHtml(markdown, _pipeline);
    }
}
