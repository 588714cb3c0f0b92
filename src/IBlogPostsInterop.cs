/*
 * Extends IJsInterop with a single asynchronous RenderHighlightAsync call.
 */
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;

namespace Blog;
public interface IBlogPostsInterop : IJsInterop
{
    ValueTask RenderHighlightAsync();
}
