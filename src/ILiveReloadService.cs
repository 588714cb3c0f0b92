/*
 * Contract with one asynchronous call that starts a watch and can be cancelled through an optional
 * token.
 */
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;

namespace Blog;

internal interface ILiveReloadService
{
    ValueTask StartWatchAsync(CancellationToken cancellationToken = default);
}
