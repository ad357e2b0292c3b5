/*
 * Tests the text layout engine by building JTextBlocks with one fixed italic size-20 font and a
 * bracketed-word pattern, then reading back the line objects each build leaves under the block's
 * GameObject. Build, Lines and Texts turn a block into its line RectTransforms and each line's
 * joined text, so every test compares strings, sizes and positions. Icon and IconBlock send
 * pattern matches to a graphic of known size. Failure cases capture the engine log through
 * Scene.Console.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using GameUI.TextEngine;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace GameUI.Tests
{
    public class TextEngineTests
    {
        /// <summary>
        /// Matches a bracketed word such as "[ico]"; IconBlock turns each match into an Icon
        /// instead of text.
        /// </summary>
        private static readonly Regex Pattern = new Regex("\\[\\w+\\]");
        private static readonly Color White = new Color(1, 1, 1, 1);

        /// <summary>
        /// Size 20: every character is 10 wide and a line 20 high.
        /// </summary>
        private static FontData Font(bool richText = false)
        {
            return new FontData { font = new Font("Arial"), fontSize = 20, fontStyle = FontStyle.Italic, richText = richText };
        }

        private static JTextBlock Build(string content, float maxWidth, bool richText = false)
        {
            var block = new JTextBlock(content, Pattern, maxWidth, Font(richText), White);
            block.Build();
            return block;
        }

        private static RectTransform[] Lines(JTextBlock block)
        {
            var root = block.GameObject.transform;
            // Each direct child of the block's root is one line, in build order, and is cast to
            // RectTransform.
            return Enumerable.Range(0, root.childCount).Select(i => (RectTransform)root.GetChild(i)).ToArray();
        }

        private static string[] Texts(JTextBlock block)
        {
            // Joins the text of every Text under a line, inactive ones included, so a line cut
            // into several fragments reads as one string.
            return Lines(block).Select(line => string.Concat(line.GetComponentsInChildren<Text>(true).Select(t => t.text))).ToArray();
        }

        /// <summary>
        /// A graphic as wide as ten times its markup and 30 high.
        /// </summary>
        private class Icon : JGraphicElement
        {
            public Icon(string content, JTextBlock textBlock) : base(content, textBlock)
            {
            }

            protected override Vector2 GetFragmentSize()
            {
                // "[ico]" has 5 characters, so it is 50x30; "[wide_icon_here]" has 16, so it is
                // 160 wide, more than a 100 max width.
                return new Vector2(Content.Length * 10, 30);
            }
        }

        private class IconBlock : JTextBlock
        {
            public IconBlock(string content, float maxWidth) : base(content, Pattern, maxWidth, Font(), White)
            {
            }

            protected override JContentElement CreateOtherElement(string elementContent)
            {
                return new Icon(elementContent, this);
            }
        }

        [Fact]
        public void BuildStacksLinesNoWiderThanTheMaxWidthFromTheTop()
        {
            var block = Build("hello world again", 70);
            // At 10 per character a 70-wide line holds 7 characters, spaces included, so "hello
            // world again" is cut mid-word.
            Assert.Equal(new[] { "hello w", "orld ag", "ain" }, Texts(block));
            Assert.Equal(3, block.LineCount);
            Assert.Equal(new[] { 70f, 70f, 30f }, Lines(block).Select(line => line.sizeDelta.x));
            // Lines stack downward 20 apart from 0; three lines give the block's height of 60.
            Assert.Equal(new[] { 0f, -20f, -40f }, Lines(block).Select(line => line.anchoredPosition.y));
            Assert.Equal((70f, 60f), (block.Width, block.Height));
            Assert.Equal(new Vector2(70, 60), block.GameObject.GetComponent<RectTransform>().sizeDelta);
            Assert.All(block.GameObject.transform.GetComponentsInChildren<Text>(true), text => Assert.Equal((20, FontStyle.Italic), (text.fontSize, text.fontStyle)));
        }

        [Fact]
        public void ALineBreakStartsANewLineAndBreaksInARowMakeTheLineBeforeTaller()
        {
            var block = Build("ab\ncd\n\n\nef", 100);
            Assert.Equal(new[] { "ab", "cd", "", "", "ef" }, Texts(block));
            Assert.Equal(new[] { 20f, 60f, 0f, 0f, 20f }, Lines(block).Select(line => line.sizeDelta.y));
            Assert.Equal((100f, 100f), (block.Width, block.Height));
        }

        [Fact]
        public void GraphicsTakeTheirPlaceInTheLineAndOnesWiderThanALineAreAborted()
        {
            var block = new IconBlock("ab[ico]cd", 100);
            block.Build();
            // Skip(1) drops the line's own RectTransform, which comes first in the result.
            var fragments = Lines(block)[0].GetComponentsInChildren<RectTransform>(true).Skip(1).ToArray();
            Assert.Equal(new[] { 0f, 20f, 70f }, fragments.Select(f => f.anchoredPosition.x));
            Assert.StartsWith("graphicFragment_", fragments[1].name);
            Assert.Equal(new Vector2(50, 30), fragments[1].sizeDelta);
            Assert.Equal(new Vector2(90, 30), Lines(block)[0].sizeDelta);
            var canvas = Scene.Ui("Canvas");
            canvas.transform.localScale = new Vector3(0.5f, 0.5f, 1);
            // The fragment is built under a half-scaled canvas, and its local scale is still
            // expected to be one.
            var fragment = new Icon("[ico]", block).GetFragment(Scene.Ui("line", canvas), 100);
            Assert.Equal(Vector3.one, fragment.transform.localScale);

            var wrapped = new IconBlock("abcdefgh[ico]", 100);
            wrapped.Build();
            // "abcdefgh" fills 80 of 100, so the 50-wide icon does not fit and starts a second
            // line.
            Assert.Equal(new[] { 80f, 50f }, Lines(wrapped).Select(line => line.sizeDelta.x));

            var tooWide = new IconBlock("a[wide_icon_here]b", 100);
            // The 160-wide icon is dropped with a logged message, while the text on both sides
            // stays.
            string log = Scene.Console(tooWide.Build);
            Assert.Contains("Graphic Element width should smaller than line max width", log);
            Assert.Equal(new[] { "a", "b" }, Texts(tooWide));
            Assert.DoesNotContain(tooWide.GameObject.transform.GetComponentsInChildren<RectTransform>(true), f => f.name.StartsWith("graphicFragment_"));
        }

        [Fact]
        public void OpenTagsAreClosedAndReopenedWhereARunIsCut()
        {
            var block = Build("<b>hello <i>world</i></b>", 60, true);
            // Width 60 holds "hello " and tags take no width; the cut line gets "</b>" and the
            // next line reopens "<b>" before "<i>".
            Assert.Equal(new[] { "<b>hello </b>", "<b><i>world</i></b>" }, Texts(block));
            Assert.Equal(new[] { 60f, 50f }, Lines(block).Select(line => line.sizeDelta.x));

            var malformed = new JTextBlock("<b>x</i>", Pattern, 60, Font(true), White);
            // Mismatched tags make Build throw and leave the block with no GameObject.
            Scene.Console(() => Assert.Throws<Exception>(malformed.Build));
            Assert.Null(malformed.GameObject);
        }

        [Fact]
        public void HtmlHelperChecksNestingAndCarriesOpenTags()
        {
            var html = new JHtmlHelper();
            Assert.True(html.Validate("<color=#ff00AA><size=12><b>x</b><i>y</i></size></color>"));
            string log = Scene.Console(() =>
            {
                Assert.False(html.Validate("<b><i>x</b></i>"));
                Assert.False(html.Validate("<size=3>x"));
            });
            // Index 7 is the offset of "</b>" in "<b><i>x</b></i>".
            Assert.Contains("Unmatched right tag[index 7, value </b>]", log);
            Assert.Contains("Unmatched left tag[index 0, value <size=3>]", log);

            // After this call "<color>" and "<b>" stay open, because "<i>" is closed.
            html.UpdateTagMatchStack("<color=#00ff00>a<b>b<i>c</i>");
            Assert.Equal("<color=#00ff00><b>", html.GetLeftTag());
            Assert.Equal("</b></color>", html.GetRightTag());
            // A close tag that does not match the innermost open one is passed over.
            html.UpdateTagMatchStack("</color>d</b>");
            // "</b>" then closes the innermost "<b>", so only the color tag is left open.
            Assert.Equal("<color=#00ff00>", html.GetLeftTag());
            html.Reset();
            Assert.Equal(string.Empty, html.GetLeftTag() + html.GetRightTag());
        }

        [Fact]
        public void ABlockWithoutAFontFailsToPopulate()
        {
            // The FontData has no font, so populating fails and Build throws with the content in
            // its message.
            var block = new JTextBlock("abc", Pattern, 100, new FontData { fontSize = 20 }, White);
            var error = Assert.Throws<Exception>(block.Build);
            Assert.Equal("Populate content abc error!!", error.Message);
        }

        [Fact]
        public void PreferredSizeIsMeasuredWithTheLastBlocksSettings()
        {
            // Only the constructor runs; it sets the settings that the static measurements below
            // use.
            new JTextBlock(string.Empty, Pattern, 100, Font(true), White);
            // Rich text is on, so only "abcd" is measured: 4 characters at 10 give 40, and "a\nb"
            // is two 20-high lines.
            Assert.Equal(40, JTextElement.GetTextPreferredWidth("<b>abcd</b>"));
            Assert.Equal(40, JTextElement.GetTextPreferredHeight("a\nb"));
        }
    }
}
