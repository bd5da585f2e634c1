using System.Security.Cryptography;
using System.Text;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.Razor;

namespace Solroren.Content.Extensions;

/// <summary>
/// Custom HTML extensions for defining and rendering partial sections in Umbraco 13.
/// </summary>
/// <remarks>
/// This is a workaround for the lack of "RenderSection()" and nested section support in Umbraco 13
/// adapted from https://stackoverflow.com/questions/22877161/custom-partial-sections-in-razor/22886550#22886550
/// </remarks>
public static class PartialSectionHtmlExtension
{
    /// <summary>
    /// Adds a partial section to the HTML output.
    /// </summary>
    /// <param name="htmlHelper">The HTML helper.</param>
    /// <param name="name">The name of the partial section.</param>
    /// <param name="template">The template for the partial section content.</param>
    /// <returns>The HTML helper.</returns>
    public static IHtmlHelper PartialSection(this IHtmlHelper htmlHelper, string name, Func<object, HelperResult> template)
    {
        // The template is run once here just to hash its output. The same name with identical
        // output registers once, while different output under the same name gets its own key.
        var sectionKey = $"_solroren_partial_section_{name}_{GetHash(GetString(template(null)))}";

        // HttpContext.Items is per request, so the first registration of a key wins for that
        // request and nothing carries over.
        if (!htmlHelper.ViewContext.HttpContext.Items.ContainsKey(sectionKey))
        {
            htmlHelper.ViewContext.HttpContext.Items[sectionKey] = template;
        }

        return default;
    }

    /// <summary>
    /// Renders a partial section in the HTML output.
    /// </summary>
    /// <param name="htmlHelper">The HTML helper.</param>
    /// <param name="name">The name of the partial section.</param>
    /// <returns>The HTML helper.</returns>
    public static IHtmlHelper RenderPartialSection(this IHtmlHelper htmlHelper, string name)
    {
        foreach (var key in htmlHelper.ViewContext.HttpContext.Items.Keys)
        {
            var item = key.ToString();

            // Every section registered under this name is written, in the order Items enumerates
            // its keys.
            if (item != null && item.StartsWith($"_solroren_partial_section_{name}_"))
            {
                if (htmlHelper.ViewContext.HttpContext.Items[key] is Func<object, HelperResult> template)
                {
                    // The template runs again here, so the written output reflects state at render
                    // time, not at registration.
                    htmlHelper.ViewContext.Writer.Write(template(null));
                }
            }
        };

        return default;
    }

    /// <summary>
    /// Gets the string representation of an IHtmlContent object.
    /// </summary>
    /// <param name="content">The IHtmlContent object.</param>
    /// <returns>The string representation of the IHtmlContent object.</returns>
    private static string GetString(IHtmlContent content)
    {
        using var writer = new System.IO.StringWriter();
        // The encoder only serves to turn the content into a string for hashing.
        content.WriteTo(writer, System.Text.Encodings.Web.HtmlEncoder.Default);

        return writer.ToString();
    }

    /// <summary>
    /// Computes the SHA256 hash of the input string.
    /// </summary>
    /// <param name="input">The input string.</param>
    /// <returns>The SHA256 hash of the input string.</returns>
    private static string GetHash(string input)
    {
        using SHA256 sha256 = SHA256.Create();
        byte[] bytes = sha256.ComputeHash(Encoding.UTF8.GetBytes(input));

        // Convert byte array to a string
        StringBuilder builder = new StringBuilder();
        foreach (byte b in bytes)
        {
            // "x2" gives two lowercase hex digits per byte, so the 32-byte SHA-256 hash becomes a
            // 64-character key suffix.
            builder.Append(b.ToString("x2"));
        }

        return builder.ToString();
    }
}
