// Stand-in for Supremes (a jsoup port, not served here): hands the parsing on to HtmlAgilityPack.
// Select understands "tag" and "tag:containsOwn(text)", the selectors the app uses.
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using HtmlAgilityPack;
using Supremes.Nodes;

namespace Supremes.Parser
{
    public static class HtmlParser
    {
    }
}

namespace Supremes.Nodes
{
    public class Element
    {
        internal readonly HtmlNode node;
        internal Element(HtmlNode node) { this.node = node; }

        /// <summary>
        /// Only the ends are trimmed here, whereas the Supremes Text also collapses inner runs of
        /// whitespace.
        /// </summary>
        public string Text => HtmlEntity.DeEntitize(node.InnerText).Trim();
        public Elements Children => new Elements(node.ChildNodes.Where(n => n.NodeType == HtmlNodeType.Element));
        public Elements SiblingElements => new Elements(node.ParentNode == null
            ? Enumerable.Empty<HtmlNode>()
            : node.ParentNode.ChildNodes.Where(n => n.NodeType == HtmlNodeType.Element && n != node));

        public Elements Select(string query)
        {
            var m = Regex.Match(query.Trim(), @"^([\w*]+)(?::containsOwn\((.*)\))?$");
            // Any other selector gives an empty list here, unlike Supremes, which handles full CSS
            // selectors.
            if (!m.Success) return new Elements(Enumerable.Empty<HtmlNode>());
            string tag = m.Groups[1].Value, own = m.Groups[2].Success ? m.Groups[2].Value : null;
            return new Elements(node.Descendants().Where(n => n.NodeType == HtmlNodeType.Element
                && (tag == "*" || n.Name == tag.ToLowerInvariant())
                && (own == null || n.ChildNodes.Where(c => c.NodeType == HtmlNodeType.Text)
                    .Any(c => HtmlEntity.DeEntitize(c.InnerText).ToLowerInvariant().Contains(own.ToLowerInvariant())))));
        }
    }

    public class Document : Element
    {
        internal Document(HtmlNode node) : base(node) { }
    }

    public class Elements : List<Element>
    {
        internal Elements(IEnumerable<HtmlNode> nodes) : base(nodes.Select(n => new Element(n))) { }
        public Element First => Count > 0 ? this[0] : null;
        public string Text => string.Join(" ", this.Select(e => e.Text));
    }
}

namespace Supremes
{
    public static class Dcsoup
    {
        public static Document Parse(string html)
        {
            var doc = new HtmlDocument();
            doc.LoadHtml(html ?? "");
            return new Document(doc.DocumentNode);
        }
    }
}
