/*
 * Renders no markup. When the EnableLiveReload setting is on, each render starts the live-reload
 * watch; otherwise each render logs that the feature is disabled.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace Blog
{
    public class LiveReload : ComponentBase
    {
        [Inject] private IEventLogger<LiveReload> _logger { get; set; } = default!;
        [Inject] private ILiveReloadService _liveReload { get; set; } = default!;
        [Inject] private IOptions<AppSettings> _appSettingsOpt { get; set; } = default!;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (_appSettingsOpt.Value.EnableLiveReload)
            {
                _logger.LogDebug("Start LiveReload");
                // The returned task is not awaited, so rendering stays synchronous, and the watch
                // starts again on every render.
                _liveReload.StartWatchAsync().ConfigureAwait(false);
                return;
            }

            _logger.LogDebug("LiveReload was disabled");
        }
    }
}
