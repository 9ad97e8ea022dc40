/*
 * Turns guestbook text into HTML. HTMLEncode escapes markup characters and keeps line breaks and
 * spacing visible. UBBEncode turns bracket tags such as [b]…[/b] into HTML tags. For [img] and
 * [url] tags it calls ImgTag and UrlTag, which use IsLinkable to decide whether the URL is turned
 * into a link at all.
 */
using System;
using System.Text.RegularExpressions;  // 正规表达式
using Microsoft.VisualBasic;           // StrComp()

namespace nsGuest
{
    public class ConvertString
    {
        public string Version;

        public ConvertString()
        {
            Version = "1.0";
        }

        /// <summary>
        /// Empty input is returned unchanged. "&amp;" is replaced first so the entities added by
        /// later steps are not escaped again: "a&lt;b" becomes "a&amp;lt;b", but with "&amp;"
        /// handled last it would become "a&amp;amp;lt;b". Newlines become &lt;br&gt; and spaces
        /// become &amp;nbsp;. A tab becomes four &amp;nbsp;. Only "\n" is replaced, so a "\r" is
        /// kept as it is.
        /// </summary>
        public static string HTMLEncode(string strInput)
        {
            if (Strings.StrComp(strInput, "", CompareMethod.Binary) != 0)
            {
                strInput = Strings.Replace(strInput, "&", "&amp;", 1, -1, CompareMethod.Binary);
                strInput = Strings.Replace(strInput, "<", "&lt;", 1, -1, CompareMethod.Binary);
                strInput = Strings.Replace(strInput, ">", "&gt;", 1, -1, CompareMethod.Binary);
                strInput = Strings.Replace(strInput, "\"", "&quot;", 1, -1, CompareMethod.Binary);
                strInput = Strings.Replace(strInput, "'", "&#39;", 1, -1, CompareMethod.Binary);
                strInput = Strings.Replace(strInput, "\n", "<br>", 1, -1, CompareMethod.Binary);
                strInput = Strings.Replace(strInput, " ", "&nbsp;", 1, -1, CompareMethod.Binary);
                strInput = Strings.Replace(strInput, "\t", "&nbsp;&nbsp;&nbsp;&nbsp;", 1, -1, CompareMethod.Binary);
                return strInput;
            }
            else
                return strInput;
        }

        /// <summary>
        /// The tag names match in any case, so "[B]hi[/b]" becomes "&lt;b&gt;hi&lt;/b&gt;". A body
        /// can't contain "[", so only innermost tags match. Because [i] runs before [b],
        /// "[b][i]x[/i][/b]" first becomes "[b]&lt;i&gt;x&lt;/i&gt;[/b]" and then
        /// "&lt;b&gt;&lt;i&gt;x&lt;/i&gt;&lt;/b&gt;".
        /// </summary>
        public static string UBBEncode(string strInput)
        {
            if (Strings.StrComp(strInput, "", CompareMethod.Binary) != 0)
            {
                strInput = Regex.Replace(strInput, @"(?:\[i\])(?<body>[^\[]+)(?:\[/i\])", "<i>${body}</i>", RegexOptions.IgnoreCase);
                strInput = Regex.Replace(strInput, @"(?:\[b\])(?<body>[^\[]+)(?:\[/b\])", "<b>${body}</b>", RegexOptions.IgnoreCase);
                strInput = Regex.Replace(strInput, @"(?:\[u\])(?<body>[^\[]+)(?:\[/u\])", "<u>${body}</u>", RegexOptions.IgnoreCase);
                strInput = Regex.Replace(strInput, @"(?:\[img\])(?<body>[^\[]+)(?:\[/img\])", new MatchEvaluator(ImgTag), RegexOptions.IgnoreCase);
                strInput = Regex.Replace(strInput, @"(?:\[url\])(?<body>[^\[]+)(?:\[/url\])", new MatchEvaluator(UrlTag), RegexOptions.IgnoreCase);
                strInput = Regex.Replace(strInput, @"(?:\[email\])(?<body>[^\[]+)(?:\[/email\])", "<a href=\"mailto:${body}\">${body}</a>", RegexOptions.IgnoreCase);
                return strInput;
            }
            else
                return strInput;
        }

        /// <summary>
        /// When IsLinkable rejects the URL, the whole bracket tag is returned untouched, so it
        /// shows up as plain text. Otherwise quotes are escaped so the URL can't close the src
        /// attribute.
        /// </summary>
        private static string ImgTag(Match m)
        {
            string strUrl = m.Groups["body"].Value;
            if (!IsLinkable(strUrl))
                return m.Value;
            return "<img src=\"" + strUrl.Replace("\"", "&quot;") + "\">";
        }

        /// <summary>
        /// The quote-escaped copy is used only inside href. The link text is the body exactly as it
        /// matched.
        /// </summary>
        private static string UrlTag(Match m)
        {
            string strUrl = m.Groups["body"].Value;
            if (!IsLinkable(strUrl))
                return m.Value;
            string strAttr = strUrl.Replace("\"", "&quot;");
            return "<a href=\"" + strAttr + "\" target=\"_blank\">" + strUrl + "</a>";
        }

        private static bool IsLinkable(string strUrl)
        {
            int intColon = strUrl.IndexOf(':');
            if (intColon < 0)
                return true;
            int intSep = strUrl.IndexOfAny(new char[] { '/', '?', '#' });
            if (intSep >= 0 && intSep < intColon)
                return true;
            string strScheme = strUrl.Substring(0, intColon).ToLowerInvariant();
            return strScheme == "http" || strScheme == "https" || strScheme == "ftp" || strScheme == "mailto";
        }
    }
}
