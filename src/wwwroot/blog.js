// Page-side functions that the app calls through IJSRuntime.
window.blog = {
    // Follows the utteranc.es iframe's height, which it reports in { type: 'resize', height } messages.
    utterancesResizeSubscribe: function (element) {
        window.addEventListener('message', function (event) {
            if (event.origin !== 'https://utteranc.es' || !event.data || event.data.type !== 'resize')
                return;
            element.style.height = event.data.height + 'px';
        });
    },

    // Highlights with highlight.js the code blocks that it has not highlighted yet.
    renderHighlight: function () {
        document.querySelectorAll('pre code:not(.hljs)').forEach(function (block) {
            hljs.highlightElement(block);
        });
    }
};
