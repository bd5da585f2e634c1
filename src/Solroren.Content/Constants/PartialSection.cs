/*
 * Shared string keys for page regions (head, body start, body end) and for loading and
 * initialising scripts in the head and footer.
 */
namespace Solroren.Content.Constants;

public static class PartialSection
{
    public const string FooterScriptsLoad = "footerScriptsLoad";
    public const string FooterScriptsInit = "footerScriptsInit";
    public const string HeadScriptsLoad = "headScriptsLoad";
    public const string HeadScriptsInit = "headScriptsInit";

    public const string Head = "head";
    public const string BodyStart = "bodyStart";
    public const string BodyEnd = "bodyEnd";
}
