// ProcessingErrors.razor.cs asks the browser for confirm() through IJSRuntime without a using of its own.
global using Microsoft.JSInterop;
