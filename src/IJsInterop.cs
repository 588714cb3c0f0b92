namespace Blog;

/// <summary>
/// Marks a service that calls into the page's JavaScript.
/// </summary>
public interface IJsInterop
{
}
