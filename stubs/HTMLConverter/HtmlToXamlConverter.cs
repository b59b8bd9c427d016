// Stand-in for the HTMLConverter library's HtmlToXamlConverter: only the member CaldaTec calls.
// It turns the plain HTML the server sends (paragraphs, line breaks, bold, italic, text and
// entities) into FlowDocument XAML; other tags are dropped and their text kept.
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Xml;

namespace HTMLConverter
{
    public static class HtmlToXamlConverter
    {
        private const string XamlNamespace = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
        private static readonly Regex Token = new Regex(@"<(/?)([a-zA-Z0-9]+)[^>]*>|<!--.*?-->|([^<]+)", RegexOptions.Singleline);
        private static readonly Dictionary<string, string> Inlines = new Dictionary<string, string>
        {
            { "b", "Bold" }, { "strong", "Bold" }, { "i", "Italic" }, { "em", "Italic" }
        };
        /// <summary>
        /// Each of these tags only ends the open paragraph, so headings, list items and table rows
        /// come out as plain paragraphs, unlike the HTMLConverter library, which builds List and
        /// Table elements for lists and tables.
        /// </summary>
        private static readonly HashSet<string> Blocks = new HashSet<string>
        {
            "p", "div", "h1", "h2", "h3", "h4", "h5", "h6", "li", "ul", "ol", "blockquote", "body", "html", "table", "tr"
        };

        public static string ConvertHtmlToXaml(string htmlString, bool asFlowDocument)
        {
            var output = new StringWriter();
            using (var writer = XmlWriter.Create(output, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                writer.WriteStartElement(asFlowDocument ? "FlowDocument" : "Section", XamlNamespace);
                var paragraphOpen = false;
                var openInlines = new List<string>();

                void OpenParagraph()
                {
                    if (paragraphOpen) return;
                    writer.WriteStartElement("Paragraph", XamlNamespace);
                    foreach (var inline in openInlines) writer.WriteStartElement(inline, XamlNamespace);
                    paragraphOpen = true;
                }

                void CloseParagraph()
                {
                    if (!paragraphOpen) return;
                    for (var i = 0; i <= openInlines.Count; i++) writer.WriteEndElement();
                    paragraphOpen = false;
                }

                foreach (Match match in Token.Matches(htmlString ?? string.Empty))
                {
                    if (match.Groups[3].Success)
                    {
                        var text = Regex.Replace(WebUtility.HtmlDecode(match.Groups[3].Value), @"\s+", " ");
                        if (text.Trim().Length == 0 && !paragraphOpen) continue;
                        OpenParagraph();
                        writer.WriteElementString("Run", XamlNamespace, text);
                        continue;
                    }

                    var closing = match.Groups[1].Value == "/";
                    var tag = match.Groups[2].Value.ToLowerInvariant();
                    if (tag == "br")
                    {
                        OpenParagraph();
                        writer.WriteStartElement("LineBreak", XamlNamespace);
                        writer.WriteEndElement();
                    }
                    else if (Blocks.Contains(tag))
                    {
                        CloseParagraph();
                    }
                    else if (Inlines.TryGetValue(tag, out var inline))
                    {
                        if (!closing)
                        {
                            openInlines.Add(inline);
                            if (paragraphOpen) writer.WriteStartElement(inline, XamlNamespace);
                            continue;
                        }

                        var index = openInlines.LastIndexOf(inline);
                        if (index < 0) continue;
                        // Closes the inlines opened after this one too, as HTML would.
                        for (var i = openInlines.Count - 1; i >= index; i--)
                        {
                            if (paragraphOpen) writer.WriteEndElement();
                            openInlines.RemoveAt(i);
                        }
                    }
                }

                CloseParagraph();
                writer.WriteEndElement();
            }

            return output.ToString();
        }
    }
}
