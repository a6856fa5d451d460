/*
 * Holds URL query parameters as a key-to-value map and converts between that map and
 * percent-encoded text. Parse and ParseUrl read text into a new map, which replaces the whole
 * contents when used through the constructor or the Query and ParamsString setters. Add, the
 * indexer and Remove edit single keys, and Query and ParamsString render the map back with or
 * without a leading '?'. Keys are unique, so adding an existing key overwrites its value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace RenvaZa
{
    class UrlQuery
    {
        Dictionary<string, string> Params;

        public UrlQuery()
        {
            Params = new Dictionary<string, string>();
        }

        public UrlQuery(string query)
        {
            Params = ParseUrl(query);
        }

        public void Add(string key, string value)
        {
            Params[key] = value;
        }

        public void Add(IDictionary<string, string> dict)
        {
            if (dict != null)
            {
                foreach (var key in dict.Keys)
                    Add(key, dict[key]);
            }
        }

        public void Add(IEnumerable<KeyValuePair<string, string>> pairs)
        {
            if (pairs != null)
            {
                foreach (var pair in pairs)
                    Add(pair.Key, pair.Value);
            }
        }

        public void Remove(string key)
        {
            if (Params.ContainsKey(key))
                Params.Remove(key);
        }

        public bool ContainsKey(string key)
        {
            return Params.ContainsKey(key);
        }

        /// <summary>
        /// Reading a missing key returns null rather than throwing; setting a key behaves like Add.
        /// </summary>
        public string this[string key]
        {
            get
            {
                string value;
                Params.TryGetValue(key, out value);
                return value;
            }
            set
            {
                this.Add(key, value);
            }
        }

        public string Query
        {
            get
            {
                return BuildQueryString(true);
            }
            set
            {
                Params = ParseUrl(value);
            }
        }

        public string ParamsString
        {
            get
            {
                return BuildQueryString(false);
            }
            set
            {
                Params = Parse(value);
            }
        }

        public static UrlQuery FromUrl(string url)
        {
            return new UrlQuery(url);
        }

        public static UrlQuery FromString(string param)
        {
            return new UrlQuery() { ParamsString = param };
        }

        /// <summary>
        /// Splits on '&amp;', dropping empty pieces, then splits each piece at its first '=' only.
        /// Pieces with no '=' or a blank key are skipped, and a later duplicate key wins, so
        /// a=1&amp;&amp;b=x%3Dy&amp;c&amp;a=2 gives {a:2, b:x=y}. UnescapeDataString leaves '+' as
        /// a plus sign.
        /// </summary>
        public static Dictionary<string, string> Parse(string paramsString)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();

            string[] pairs = paramsString.Split(new char[] { '&' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var pair in pairs)
            {
                var parts = pair.Split(new char[] { '=' }, 2);
                if (parts.Length == 2 && !String.IsNullOrWhiteSpace(parts[0]))
                {
                    string key = Uri.UnescapeDataString(parts[0]);
                    string val = Uri.UnescapeDataString(parts[1]);
                    dict[key] = val;
                }
            }

            return dict;
        }

        /// <summary>
        /// Parses only the text after the first '?'; a string with no '?' yields an empty map.
        /// </summary>
        public static Dictionary<string, string> ParseUrl(string url)
        {
            int p = url.IndexOf('?');
            if (p != -1)
            {
                return Parse(url.Substring(p + 1));
            }
            else
                return new Dictionary<string, string>();
        }

        

        /// <summary>
        /// Every key and value goes through Uri.EscapeDataString, so reserved characters become
        /// %XX; the value x=y renders as x%3Dy. A null value makes EscapeDataString throw
        /// ArgumentNullException.
        /// </summary>
        string BuildQueryString(bool addStartSymbol = true)
        {
            StringBuilder s = new StringBuilder();
            bool needSeparator = false;

            if (addStartSymbol)
                s.Append('?');

            foreach (var key in Params.Keys)
            {
                if (needSeparator)
                    s.Append('&');
                s.Append(Uri.EscapeDataString(key));
                s.Append('=');
                s.Append(Uri.EscapeDataString(Params[key]));
                needSeparator = true;
            }

            return s.ToString();
        }
    }

}
