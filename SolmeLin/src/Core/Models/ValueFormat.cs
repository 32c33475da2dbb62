/*
 * Describes one kind of value: its name, value type, read and write flags, position and the
 * patterns that recognise its text. The constructor gathers the supported names of every
 * ValueRegex among the patterns into one slash-joined string. Detail, FullName and ShortName pick
 * Chinese or English text by the current culture, each falling back to a default. Only CanArgument
 * and the two short names can change after construction.
 */
using SolmeLin.Utility;
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Collections.Generic;

namespace SolmeLin.Core.Models
{
    public class ValueFormat : IValueFormat
    {
        private int position;
        private string name;
        private bool canread, canwrite, canargument;
        private ValueModel.Types type;
        /// <summary>
        /// Enumerated by the constructor and again by every Match call, so it must not be null.
        /// </summary>
        private IEnumerable<Regex> regexs;
        private string supports;
        private string detail_ch, detail_en;
        private string fullname_ch, fullname_en;
        private string shortname_ch, shortname_en;
        public int Position
        {
            get
            {
                return position;
            }
        }
        public string Name
        {
            get
            {
                return name;
            }
        }
        public bool CanRead
        {
            get
            {
                return canread;
            }
        }
        public bool CanWrite
        {
            get
            {
                return canwrite;
            }
        }
        public bool CanArgument
        {
            get
            {
                return canargument;
            }
            set
            {
                canargument = value;
            }
        }
        public ValueModel.Types Type
        {
            get
            {
                return type;
            }
        }
        public IEnumerable<Regex> Regexs
        {
            get
            {
                return regexs;
            }
        }
        /// <summary>
        /// Tries the patterns in enumeration order and returns the first successful match. When
        /// none matches it returns null rather than a failed Match, so callers must check for null.
        /// </summary>
        public Match Match(string text)
        {
            foreach (var regex in regexs)
            {
                var match = regex.Match(text);
                if (match.Success) return match;
            }
            return null;
        }
        public string Supports
        {
            get
            {
                return supports;
            }
        }
        public string Detail
        {
            get
            {
                // Without a supplied detail, the text is built as "[type name]full
                // name(supports)"; for example, full name Timer with supports "T/TV" gives "[type
                // name]Timer(T/TV)". The constructor already lets English reuse the Chinese
                // detail, so this generated form appears only when no detail was given.
                if (Utility.App.CultureIsZH_CN())
                {
                    if (detail_ch == null)
                        return string.Format("[{0:s}]{1:s}({2:s})", ValueModel.NameOfTypes[(int)type], FullName, Supports);
                    else
                        return detail_ch;
                }
                else
                {
                    if (detail_en == null)
                        return string.Format("[{0:s}]{1:s}({2:s})", ValueModel.NameOfTypes[(int)type], FullName, Supports);
                    else
                        return detail_en;
                }

            }
        }
        public string FullName
        {
            get
            {
                if (Utility.App.CultureIsZH_CN() == false)
                    return fullname_en;
                else
                    return fullname_ch;
            }
        }
        public string ShortName_CH { get { return shortname_ch; } set { shortname_ch = value; } }
        public string ShortName_EN { get { return shortname_en; } set { shortname_en = value; } }
        public string ShortName
        {
            get
            {
                // An empty or unset short name falls back to FullName, so ShortName equals
                // FullName until a setter runs.
                var n = (App.CultureIsZH_CN() ? shortname_ch : shortname_en);
                if (!string.IsNullOrEmpty(n)) return n;
                return FullName;
            }
        }
        public ValueFormat(string _name, ValueModel.Types _type, bool _canread, bool _canwrite,
            int _position, IEnumerable<Regex> _regexs, string _detail = null, string _fullname_ch = null, string _fullname_en = null,
            string _detail_en = null)
        {
            name = _name;
            type = _type;
            canread = _canread;
            canwrite = _canwrite;
            // A new format is usable as an argument until CanArgument is set to false.
            canargument = true;
            position = _position;
            regexs = _regexs;
            IEnumerable<string> ss = new string[0];
            foreach (var regex in regexs)
            {
                if (regex is ValueRegex)
                {
                    ValueRegex vregex = (ValueRegex)regex;
                    // Enumerable.Union keeps the first occurrence of each name in order, so
                    // supports ["K","H"] and ["H","D"] join to "K/H/D". Plain Regex entries add
                    // nothing, and with no ValueRegex the result is an empty string.
                    ss = ss.Union(vregex.Supports);
                }
            }
            supports = string.Join("/", ss);
            fullname_ch = _fullname_ch != null ? _fullname_ch : name;
            fullname_en = _fullname_en != null ? _fullname_en : name;
            detail_ch = _detail;
            // Without its own English detail, English reuses _detail; both may stay null, and
            // Detail then builds its generated text.
            detail_en = _detail_en == null ? _detail : _detail_en;
            shortname_ch = null;
            shortname_en = null;
        }
    }
}
