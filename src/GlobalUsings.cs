global using Microsoft.JSInterop;
