/*
 * Reads the clipboard through navigator.clipboard.readText and writes through a JavaScript
 * function named writeToClipboard, which the page must provide.
 */
using Microsoft.JSInterop;

namespace CoreUiBlazor.Services;

public class ClipboardService
{
    private readonly IJSRuntime jsRuntime;

    public ClipboardService(IJSRuntime jsRuntime)
    {
        this.jsRuntime = jsRuntime;
    }

    public ValueTask<string> ReadTextAsync()
    {
        return jsRuntime
            .InvokeAsync<string>("navigator.clipboard.readText");
    }

    public ValueTask WriteTextAsync(string text)
    {
        return jsRuntime
            .InvokeVoidAsync("writeToClipboard", text);
    }
}
