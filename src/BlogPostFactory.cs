/*
 * Turns markdown text into a Post. The whole text is rendered to HTML, and a leading "---" block
 * is read as YAML front matter into the post's title, topic and image URL. A description is
 * rendered either from the text up to a spoiler marker or from its first 200 characters. The YAML
 * serializer is static and shared, and maps those properties to the keys title, topic and img.
 */
using SharpYaml.Serialization;
using System;

namespace Blog
{
    internal class BlogPostFactory : IBlogPostFactory
    {
        private static readonly Serializer _serializer = new Serializer(new SerializerSettings
        {
            NamingConvention = new BlogPostYamlNamingConvention()
        });

        private readonly IMarkdownRenderer _markdownRenderer;

        public BlogPostFactory(IMarkdownRenderer markdownRenderer)
        {
            _markdownRenderer = markdownRenderer;
        }

        public Post FromMarkdown(string markdown, string filename)
        {
            var blogPost = new Post
            {
                Html = _markdownRenderer.RenderToHtml(markdown),
                File = filename
            };

            ReadOnlySpan<char> markdownSpan = markdown.AsSpan();

            // Texts under 9 characters keep only the rendered HTML and file name. This also
            // guarantees the three characters that IsFrontMatterSeparator indexes.
            if (markdown.Length < 9)
                return blogPost;

            // Position of the closing "---", searched after the opening one, e.g. "---\ntitle:
            // x\n---\nbody" gives 13; without a closing one there is no front matter and it is 0.
            var closingIndex = IsFrontMatterSeparator(markdownSpan)
                ? markdownSpan.Slice(3, markdown.Length - 3).IndexOf("---", StringComparison.Ordinal)
                : -1;
            // Adding 3 turns the slice-relative index into the position of the closing "---" in
            // the whole text. A value of 0 marks the absence of front matter.
            var separatorEndIndex = closingIndex < 0 ? 0 : closingIndex + 3;

            // Front matter is read only when something follows the closing "---". The YAML text
            // runs from the opening "---" up to, but not including, the closing one, and the
            // existing post is the target that gets filled.
            if (separatorEndIndex > 0 && separatorEndIndex < markdownSpan.Length)
            {
                var yamlText = markdown.Substring(0, separatorEndIndex);
                // there is front matter :)
                _serializer.Deserialize(yamlText, blogPost);
            }

            // The marker search ignores case and covers the whole text, front matter included.
            var spoilerEnd = markdownSpan.IndexOf("<!-- </spoiler> -->", StringComparison.OrdinalIgnoreCase);
            // Without a marker, the first 200 characters are rendered (or the whole text if
            // shorter), front matter included. With a marker, rendering starts just past the
            // closing "---" and runs up to the marker; when that "---" starts at 13, rendering
            // starts at 16. Without front matter it starts at 0.
            blogPost.DescriptionHtml = spoilerEnd < 0
                ? _markdownRenderer.RenderToHtml(markdownSpan.Slice(0, (markdownSpan.Length > 200 ? 200 : markdownSpan.Length)).ToString())
                : _markdownRenderer.RenderToHtml(markdownSpan.Slice(separatorEndIndex > 0 ? separatorEndIndex + 3 : 0, spoilerEnd - (separatorEndIndex > 0 ? separatorEndIndex + 3 : 0)).ToString());

            return blogPost;
        }

        /// <summary>
        /// Callers must supply at least three characters; FromMarkdown ensures this with its length
        /// check.
        /// </summary>
        internal static bool IsFrontMatterSeparator(ReadOnlySpan<char> span)
        {
            return span[0] == '-' && span[1] == '-' && span[2] == '-';
        }

        /// <summary>
        /// Maps Post property names to front-matter keys, passes other names through unchanged, and
        /// matches keys without regard to case.
        /// </summary>
        internal class BlogPostYamlNamingConvention : IMemberNamingConvention
        {
            public string Convert(string name)
            {
                return name switch
                {
                    nameof(Post.ImageUrl) => "img",
                    nameof(Post.Title) => "title",
                    nameof(Post.Topic) => "topic",
                    _ => name
                };
            }

            public StringComparer Comparer { get; } = StringComparer.OrdinalIgnoreCase;
        }
    }
}
