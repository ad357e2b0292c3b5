/*
 * Checks that rich-text tags (color, size, b, i) nest correctly, and tracks which tags remain open
 * across successive fragments so each fragment can be reopened and closed. Two regexes find
 * opening and closing tags, which are merged by position into one list. That list is then walked
 * as a stack in which a closer pops only an opener of the same kind. Validate uses a fresh local
 * stack, while UpdateTagMatchStack feeds the shared _blockTagStack read by GetLeftTag and
 * GetRightTag. Reset clears that stack between texts.
 */
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

namespace GameUI.TextEngine
{
    public class JHtmlHelper
    {
        /// <summary>
        /// Group names come out as "0", "color", "size", "b", "i", so indexes 1 to 4 identify the
        /// tag kind. Colors must be exactly six hex digits, e.g. &lt;color=#ff00aa&gt;, matched
        /// case-insensitively.
        /// </summary>
        private Regex _leftTagPattern = new Regex(
            "(?<color><color=#[a-f0-9]{6}>)" +
            "|(?<size><size=\\d+>)" +
            "|(?<b><b>)" +
            "|(?<i><i>)" +
            "", RegexOptions.IgnoreCase);

        /// <summary>
        /// Declares its groups in the same order as the left pattern, so equal group indexes pair
        /// an opener with its closer.
        /// </summary>
        private Regex _rightTagPattern = new Regex(
            "(?<color></color>)" +
            "|(?<size></size>)" +
            "|(?<b></b>)" +
            "|(?<i></i>)", RegexOptions.IgnoreCase);

        /// <summary>
        /// Openers still unclosed after all fragments fed so far, innermost on top.
        /// </summary>
        private Stack<Match> _blockTagStack;
        private string[] _matchGroupNames;

        public JHtmlHelper()
        {
            _matchGroupNames = _leftTagPattern.GetGroupNames();
            _blockTagStack = new Stack<Match>();
        }

        public bool Validate(string content)
        {
            var tagMatchList = GetTagMatchList(content);
            return CheckTagMatchList(tagMatchList);
        }

        /// <summary>
        /// Merges the two position-sorted match lists; "&lt;b&gt;x&lt;/b&gt;&lt;i&gt;" becomes
        /// &lt;b&gt;, &lt;/b&gt;, &lt;i&gt;.
        /// </summary>
        private List<Match> GetTagMatchList(string content)
        {
            var leftTagMatchList = _leftTagPattern.Matches(content);
            var rightTagMatchList = _rightTagPattern.Matches(content);
            var tagMatchList = new List<Match>();
            var i = 0;
            var j = 0;
            for (; i < leftTagMatchList.Count && j < rightTagMatchList.Count;)
            {
                if (leftTagMatchList[i].Index < rightTagMatchList[j].Index)
                {
                    tagMatchList.Add(leftTagMatchList[i]);
                    i++;
                }
                else
                {
                    tagMatchList.Add(rightTagMatchList[j]);
                    j++;
                }
            }

            //剩餘的都丟進去
            for (; i < leftTagMatchList.Count; i++)
            {
                tagMatchList.Add(leftTagMatchList[i]);
            }

            for (; j < rightTagMatchList.Count; j++)
            {
                tagMatchList.Add(rightTagMatchList[j]);
            }

            return tagMatchList;
        }

        private bool CheckTagMatchList(List<Match> matchList)
        {
            var isGood = true;
            var stack = new Stack<Match>();
            foreach (var match in matchList)
            {
                // Re-tests the matched text to tell a closer from an opener.
                if (_rightTagPattern.IsMatch(match.Value))
                {
                    // A closer must match the most recent opener: "<b><i></b></i>" fails at </b>,
                    // because <i> is on top.
                    if (stack.Count > 0 && GetMatchGroupIndex(stack.Peek()) == GetMatchGroupIndex(match))
                    {
                        stack.Pop();
                    }
                    else
                    {
                        Debug.LogError(string.Format(
                            "Error:  Unmatched right tag[index {0}, value {1}] found!!", match.Index, match.Value));
                        return false;
                    }
                }
                else
                {
                    stack.Push(match);
                }
            }

            // Every opener left over is logged, and the result turns false.
            while (stack.Count > 0)
            {
                var match = stack.Pop();
                Debug.LogError(string.Format(
                    "Error:  Unmatched left tag[index {0}, value {1}] found!!", match.Index, match.Value));
                isGood = false;
            }

            return isGood;
        }

        private int GetMatchGroupIndex(Match match)
        {
            // Starts at 1 to skip group 0, the whole match. Closer matches are checked against the
            // left pattern's names, which works because both patterns share the same group names.
            for (var i = 1; i < _matchGroupNames.Length; i++)
            {
                if (!string.IsNullOrEmpty(match.Groups[_matchGroupNames[i]].Value))
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// The group name doubles as the tag name, e.g. "size" becomes "&lt;/size&gt;".
        /// </summary>
        private string GetMatchGroupName(Match match)
        {
            var index = GetMatchGroupIndex(match);
            return _matchGroupNames[index];
        }

        public string GetLeftTag()
        {
            if (_blockTagStack.Count == 0)
            {
                return string.Empty;
            }

            // CopyTo writes the stack top first, so reading backwards restores document order:
            // after "<b><color=#ff0000>" this yields "<b><color=#ff0000>".
            var matchListInStack = new Match[_blockTagStack.Count];
            _blockTagStack.CopyTo(matchListInStack, 0);

            var stringBuilder = new StringBuilder();
            for (var i = matchListInStack.Length - 1; i >= 0; i--)
            {
                stringBuilder.Append(matchListInStack[i].Value);
            }

            return stringBuilder.ToString();
        }

        public string GetRightTag()
        {
            if (_blockTagStack.Count == 0)
            {
                return string.Empty;
            }

            // Top-first order closes the innermost tag first; the same stack yields
            // "</color></b>".
            var matchListInStack = new Match[_blockTagStack.Count];
            _blockTagStack.CopyTo(matchListInStack, 0);

            var stringBuilder = new StringBuilder();
            for (var i = 0; i < matchListInStack.Length; i++)
            {
                stringBuilder.Append(string.Format("</{0}>", GetMatchGroupName(matchListInStack[i])));
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Unlike CheckTagMatchList, a mismatched closer is skipped silently instead of failing the
        /// check.
        /// </summary>
        public void UpdateTagMatchStack(string elementFragmentContent)
        {
            var tagMatchList = GetTagMatchList(elementFragmentContent);

            foreach (var match in tagMatchList)
            {
                if (_rightTagPattern.IsMatch(match.Value))
                {
                    if (_blockTagStack.Count > 0 && GetMatchGroupIndex(_blockTagStack.Peek()) == GetMatchGroupIndex(match))
                    {
                        _blockTagStack.Pop();
                    }
                }
                else
                {
                    _blockTagStack.Push(match);
                }
            }
        }

        public void Reset()
        {
            _blockTagStack.Clear();
        }
    }
}
