/*
 * Extends IJsInterop with an asynchronous resize subscription that takes a rendered element
 * reference.
 */
using System.Threading.Tasks;
using Blog;
using Microsoft.AspNetCore.Components;

namespace Blog;

public interface IUtterancesInterop : IJsInterop
{
    ValueTask ResizeSubscribeAsync(ElementReference element);
}
