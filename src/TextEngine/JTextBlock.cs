/*
 * Lays out a string as a stack of UI lines under one top-left-anchored GameObject. Build splits
 * Content with GraphicPattern into a queue of text and graphic elements. It then creates JTextLine
 * objects that pull fragments from the current element until the queue is drained. Finally it
 * stacks the lines top-down and sizes the block to the widest line and the summed line heights.
 * The generation settings and generator are static and shared by every block and element, and each
 * constructor rewrites them, so Build relies on no other block being constructed in between.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using UnityEngine;
using UnityEngine.UI;

namespace GameUI.TextEngine
{
	public class JTextBlock
	{
		static int _index = 0;
		/// <summary>
		/// Filled by UpdateTextGenerationSettings from each constructor and read by JTextElement
		/// when populating and when styling Text components.
		/// </summary>
		public static TextGenerationSettings textGenerationSettings = new TextGenerationSettings();
		public static TextGenerator textGenerator = new TextGenerator();

		protected Queue<JContentElement> _elementQueue;
		protected JContentElement _currentElement;

		protected List<JTextLine> _lineList;
		protected float _maxWidth;

		public string Content { get; private set; }
		public Regex GraphicPattern { get; private set; }
		public float Width { get; private set; }
		public float Height { get; private set; }
		public FontData FontData { get; private set; }
		public Color FontColor { get; private set; }

		public JHtmlHelper HtmlHelper { get; private set; }

		public GameObject GameObject { get; private set; }

		protected static void UpdateTextGenerationSettings(FontData fontData, Color fontColor)
		{
			textGenerationSettings.textAnchor = fontData.alignment;
			textGenerationSettings.color = fontColor;
			textGenerationSettings.pivot = new Vector2(0, 1);
			textGenerationSettings.richText = fontData.richText;
			textGenerationSettings.font = fontData.font;
			textGenerationSettings.fontSize = fontData.fontSize;
			textGenerationSettings.fontStyle = fontData.fontStyle;
			textGenerationSettings.horizontalOverflow = HorizontalWrapMode.Overflow;
			textGenerationSettings.verticalOverflow = VerticalWrapMode.Overflow;

			textGenerationSettings.generateOutOfBounds = true;
			textGenerationSettings.lineSpacing = fontData.lineSpacing;

			// The horizontal extent is effectively unbounded, so the generator never wraps; the
			// vertical extent is one line, e.g. fontSize 20 with lineSpacing 1 gives 40.
			textGenerationSettings.generationExtents = new Vector2(int.MaxValue, fontData.fontSize * (1 + textGenerationSettings.lineSpacing));
		}

		public static Vector2 GetTextContentSize(string content)
		{
			float width = textGenerator.GetPreferredWidth(content, textGenerationSettings);
			float height = textGenerator.GetPreferredHeight(content, textGenerationSettings);
			return new Vector2(width, height);
		}

		public JTextBlock(string content, Regex graphicPattern, float maxWidth, FontData fontData, Color fontColor)
		{
			Content = content;
			GraphicPattern = graphicPattern;
			FontData = fontData;
			FontColor = fontColor;
			UpdateTextGenerationSettings(fontData, fontColor);
			HtmlHelper = new JHtmlHelper();
			_lineList = new List<JTextLine>();
			_maxWidth = maxWidth;
		}

		public void Build()
		{
			if (FontData.richText && !HtmlHelper.Validate(Content))
			{
				throw new Exception("Html validation failed!!");
			}
			// Order matters: the block GameObject must exist before lines are parented to it, and
			// the queue must be filled before ShowContent pulls from it.
			CreateGameObject();
			DoBeforeParseContent();
			ParseContent();
			ShowContent();
			UpdateBlockSize();
		}

		void CreateGameObject()
		{
			GameObject = new GameObject(GetGameObjectName());
			JGameObjectHelper.AddTopLeftRectTransform(GameObject, Vector2.zero, Vector2.zero);
		}

		protected virtual string GetGameObjectName()
		{
			return string.Format("textBlock_{0}", _index++);
		}

		protected virtual void DoBeforeParseContent()
		{

		}

		void ParseContent()
		{
			_elementQueue = new Queue<JContentElement>();
			int start = 0;

			// Example: with Content "ab[x]cd" and a pattern matching "[x]", the loop enqueues text
			// "ab" and graphic "[x]" and moves start to 5; empty text between adjacent matches is
			// skipped.
			while (GraphicPattern.IsMatch(Content, start))
			{
				string graphicContent = GraphicPattern.Match(Content, start).Value;
				int index = Content.IndexOf(graphicContent, start);
				string textContent = Content.Substring(start, index - start);
				if (textContent.Length > 0)
				{
					_elementQueue.Enqueue(CreateTextElement(textContent));
				}
				_elementQueue.Enqueue(CreateOtherElement(graphicContent));
				start = index + graphicContent.Length;
			}

			// The tail is enqueued even when empty, so the queue always holds at least one element
			// for the first GetCurrentElement call.
			string contentEnd = Content.Substring(start);
			_elementQueue.Enqueue(CreateTextElement(contentEnd));
		}

		string GetTextElementContent(string elementContent)
		{
			string leftTag = HtmlHelper.GetLeftTag();
			HtmlHelper.UpdateTagMatchStack(elementContent);
			string rightTag = HtmlHelper.GetRightTag();
			return leftTag + elementContent + rightTag;
		}

		protected virtual JContentElement CreateTextElement(string elementContent)
		{
			return new JTextElement(elementContent, this);
		}

		protected virtual JContentElement CreateOtherElement(string elementContent)
		{
			return new JGraphicElement(elementContent, this);
		}

		protected virtual void ShowContent()
		{
			// Each call draws on the shared element queue and returns null once nothing is left,
			// which ends the loop.
			JTextLine line = CreateTextLine(null, _maxWidth);
			while (line != null)
			{
				_lineList.Add(line);
				line = CreateTextLine(line, _maxWidth);
			}
			DoLineListLayout();
		}

		protected virtual JTextLine CreateTextLine(JTextLine previousLine, float width)
		{
			if (GetCurrentElement() == null)
			{
				return null;
			}
			JTextLine line = new JTextLine(this, _maxWidth);
			GameObject fragmentGo = line.CreateFragment(GetCurrentElement());
			// A null result comes when the current element yields nothing for the remaining width,
			// when a graphic is too wide, or when no element is left; any of these closes this
			// line.
			while (fragmentGo != null)
			{
				fragmentGo = line.CreateFragment(GetCurrentElement());
			}
			JGameObjectHelper.AddToParent(line.GameObject, GameObject);
			if (line.Width > Width)
			{
				Width = line.Width;
			}
			return line;
		}

		JContentElement GetCurrentElement()
		{
			// && binds before ||, so a new element is dequeued when there is none yet, or when the
			// current one is finished and more are queued; each is populated once here before use.
			if ((_currentElement == null || _currentElement.IsFinished && _elementQueue.Count > 0))
			{
				_currentElement = _elementQueue.Dequeue();
				_currentElement.PopulateContent();
				return _currentElement;
			}
			// With the queue empty, a finished element gives null, which ends both the fragment
			// loop and the line loop.
			if (!_currentElement.IsFinished)
			{
				return _currentElement;
			}
			return null;
		}

		void UpdateBlockSize()
		{
			JGameObjectHelper.ResizeRectTransform(GameObject, new Vector2(Width, Height));
		}

		protected virtual void DoLineListLayout()
		{
			Height = 0;
			for (int i = 0; i < _lineList.Count; ++i)
			{
				JTextLine line = _lineList[i];
				// Lines stack downward from the top-left pivot: heights 20 and 30 place lines at y
				// 0 and -20 and leave Height 50.
				JGameObjectHelper.MoveRectTransform(line.GameObject, new Vector2(0, -Height));
				Height += line.Height;
			}
		}

		public float MaxWidth
		{
			get { return _maxWidth; }
		}

		public int LineCount
		{
			get { return _lineList.Count; }
		}
	}
}
