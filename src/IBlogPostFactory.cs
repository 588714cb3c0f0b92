/*
 * Contract for turning markdown text and a file name into a Post.
 */
using Microsoft.Extensions.Options;
using SharpYaml.Serialization;

namespace Blog;

internal interface IBlogPostFactory
{
    public Post FromMarkdown(string markdown, string filename);
}
