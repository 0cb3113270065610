/*
 * Wraps Regex matching with case-insensitive, compiled options, and adds helpers that pull text
 * between two markers or read links, image sources and meta tags out of HTML.
 */
using System.Text.RegularExpressions;

namespace DORDETEC.Util
{
    public class RegexTool
    {
        /// <summary>
        /// 执行正则取单条
        /// </summary>
        /// <param name="text">文本</param>
        /// <param name="reg">正则</param>
        /// <returns></returns>
        public static Match ExecRegex(string text, string reg)
        {
            return Regex.Match(text, reg, RegexOptions.IgnoreCase | RegexOptions.Compiled);
        }

        /// <summary>
        /// 执行正则取多条
        /// </summary>
        /// <param name="text">文本</param>
        /// <param name="reg">正则</param>
        /// <returns></returns>
        public static MatchCollection ExecRegexColl(string text, string reg)
        {
            return Regex.Matches(text, reg, RegexOptions.IgnoreCase | RegexOptions.Compiled);
        }

        public static string SniffwebCode(string text, string wordsBegin, string wordsEnd)
        {
            return SniffwebCode(text, wordsBegin, wordsEnd, true);
        }

        /// <summary>
        /// When IsRegex is false the markers are escaped with Tools.RegexToString and matched
        /// literally. The content must be at least one character, is matched lazily, and the loop
        /// keeps the last match: for "&lt;b&gt;1&lt;/b&gt;&lt;b&gt;2&lt;/b&gt;" with markers
        /// "&lt;b&gt;" and "&lt;/b&gt;" it returns "2". No match gives an empty string.
        /// </summary>
        public static string SniffwebCode(string text, string wordsBegin, string wordsEnd, bool IsRegex)
        {
            string DestinationText = "";
            if (!IsRegex)
            {
                wordsBegin = Tools.RegexToString(wordsBegin);
                wordsEnd = Tools.RegexToString(wordsEnd);
            }

            Regex regex = new Regex(wordsBegin + "(?<content>[\\s\\S]+?)" + wordsEnd, RegexOptions.IgnoreCase | RegexOptions.Compiled);
            Match m;
            for (m = regex.Match(text); m.Success; m = m.NextMatch())
            {
                DestinationText = m.Groups["content"].ToString();
            }
            return DestinationText;

        }
        
        /// <summary>
        /// The link group stops at whitespace or '&gt;' and keeps any quotes: &lt;a
        /// href="x.html"&gt;Go&lt;/a&gt; gives link "x.html" with its quotes and text Go.
        /// </summary>
        public static MatchCollection AllLinkLabels(string text)
        {
            return ExecRegexColl(text, @"<a.*?href=(?<link>[^\s>]+)[^>]*>(?<text>[^<]*)</a>");
        }
        public static Match AllLinkLabel(string text)
        {
            return ExecRegex(text, @"<a.*?href=(?<link>[^\s>]+)[^>]*>(?<text>[^<]*)</a>");
        }
        public static MatchCollection AllImgsrcLabels(string text)
        {
            return ExecRegexColl(text, @"<img.*?src=(?<src>[^\s>]+)[^>]*>");
        }
        public static Match AllImgsrcLabel(string text)
        {
            return ExecRegex(text, @"<img.*?src=(?<src>[^\s>]+)[^>]*>");
        }

        public static MatchCollection AllMetaInfo(string text)
        {
            return ExecRegexColl(text, "<meta[\\s]+name=[\\'\\\"](?<name>[^<]+)[\\'\\\"][\\s]+content=[\\'\\\"](?<content>[^<]+)[\\'\\\"][^>]*>");
        }

        /// <summary>
        /// The name is inserted as a pattern, not escaped, and the tag must list name before
        /// content.
        /// </summary>
        public static Match GetMetamsg(string text, string name)
        {
            return ExecRegex(text, "<meta[\\s]+name=[\\'\\\"]" + name + "[\\'\\\"][\\s]+content=[\\'\\\"](?<content>[^<]+)[\\'\\\"][^>]*>");
        }
    }
}
