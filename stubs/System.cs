// Stands in for the framework's string extensions in the System namespace.
namespace System;

public static class StringExtensions
{
    public static bool IsNullOrEmpty(this string? str) => string.IsNullOrEmpty(str);

    public static bool IsNullOrWhiteSpace(this string? str) => string.IsNullOrWhiteSpace(str);

    public static string EnsureEndsWith(this string str, char c) => str.EndsWith(c) ? str : str + c;
}
