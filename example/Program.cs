/*
 * Builds a canvas holding a JButton whose label and background each keep one child object per
 * state, then sends the button a press sequence of pointer events, printing the label's state
 * after each event and the click count at the end. It then lays out text with JTextBlock and
 * prints, for each line object, the joined text of its fragments and its size.
 */
using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Game.UI;
using GameUI.Components;
using GameUI.TextEngine;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// Plays the engine's part: builds a button as a scene holds it and sends it pointer events, then
// lays out the text given as the first argument at the width given as the second.
static class Program
{
    /// <summary>
    /// Every UI object gets a RectTransform straight away; a null parent leaves the object at the
    /// root.
    /// </summary>
    static GameObject UiObject(string name, GameObject parent)
    {
        var go = new GameObject(name);
        go.AddComponent<RectTransform>();
        if (parent != null)
        {
            go.transform.SetParent(parent.transform);
        }
        return go;
    }

    /// <summary>
    /// Only the child named normal starts active, so each state group first shows its normal child.
    /// </summary>
    static void AddStates<TState, TGraphic>(string name, GameObject parent) where TState : JStateChangeable where TGraphic : Graphic
    {
        var go = UiObject(name, parent);
        foreach (var state in new[] { "normal", "over", "down", "disable" })
        {
            var child = UiObject(state, go);
            child.AddComponent<TGraphic>();
            child.SetActive(state == "normal");
        }
        go.AddComponent<TState>();
    }

    static void Main(string[] args)
    {
        var canvas = UiObject("Canvas", null);
        canvas.AddComponent<Canvas>();
        var buttonObject = UiObject("button", canvas);
        // The button stays inactive while its components and children are added; the stub sends
        // Awake and OnEnable only to objects active in the hierarchy, so they all run on
        // activation below, with every child in place.
        buttonObject.SetActive(false);
        var button = buttonObject.AddComponent<JButton>();
        buttonObject.AddComponent<JButtonStateFacade>();
        AddStates<JStateText, TextWrapper>("label", buttonObject);
        AddStates<JStateImage, ImageWrapper>("background", buttonObject);
        buttonObject.SetActive(true);
        button.ChangeButtonText("Play");
        int clicks = 0;
        button.onClick.AddListener(() => clicks++);

        // One event object serves every call, and its position is never set, so it stays at zero.
        var data = new PointerEventData();
        var events = new (string, Action<PointerEventData>)[]
        {
            ("enter", button.OnPointerEnter), ("down", button.OnPointerDown), ("up", button.OnPointerUp),
            ("click", button.OnPointerClick), ("exit", button.OnPointerExit),
        };
        // The order enter, down, up, click, exit plays a full press and release over the button.
        foreach (var (name, send) in events)
        {
            send(data);
            Console.WriteLine("{0,-6} shows {1}", name, button.Label.State);
        }
        Console.WriteLine("clicks: {0}", clicks);

        string content = args.Length > 0 ? args[0] : "Hello, <b>GameUI</b>!\nA short text laid out in lines.";
        // Parsing with the invariant culture reads "160.5" with a dot in any locale; text that is
        // not a number throws.
        float width = args.Length > 1 ? float.Parse(args[1], CultureInfo.InvariantCulture) : 160;
        var fontData = new FontData { font = new Font("Arial"), fontSize = 20 };
        var block = new JTextBlock(content, new Regex("\\[\\w+\\]"), width, fontData, new Color(1, 1, 1, 1));
        block.Build();
        Console.WriteLine("{0} lines at width {1}, block {2} x {3}", block.LineCount, width, block.Width, block.Height);
        for (int i = 0; i < block.LineCount; i++)
        {
            // Line i is taken to be child i of the block's object, in order.
            var line = block.GameObject.transform.GetChild(i);
            var text = new StringBuilder();
            // Passing true also collects fragments on inactive objects, appended depth first.
            foreach (var fragment in line.GetComponentsInChildren<Text>(true))
            {
                text.Append(fragment.text);
            }
            // The cast throws unless the line object carries a RectTransform.
            var size = ((RectTransform)line).sizeDelta;
            Console.WriteLine("{0,3}: {1,-40} {2} x {3}", i + 1, "\"" + text + "\"", size.x, size.y);
        }
    }
}
