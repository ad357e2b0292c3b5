using System;
using System.IO;
using Game.UI;
using GameUI.Components;
using UnityEngine;
using Xunit;

// The engine stand-in and the components keep static state (time, screen, shared settings).
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GameUI.Tests
{
    /// <summary>
    /// Builds objects as a scene or prefab holds them, and plays the engine's frames.
    /// </summary>
    static class Scene
    {
        public static readonly string[] States = { "normal", "over", "down", "disable" };

        public static GameObject Ui(string name, GameObject parent = null, float width = 0, float height = 0, float x = 0, float y = 0)
        {
            var go = new GameObject(name);
            var rect = go.AddComponent<RectTransform>();
            rect.sizeDelta = new Vector2(width, height);
            rect.anchoredPosition = new Vector2(x, y);
            if (parent != null)
            {
                go.transform.SetParent(parent.transform, false);
            }
            return go;
        }

        /// <summary>
        /// A state component with one child per state carrying TGraphic; "normal" is shown.
        /// </summary>
        public static T StateObject<T, TGraphic>(string name, GameObject parent) where T : JStateChangeable where TGraphic : Component
        {
            var go = Ui(name, parent);
            foreach (var state in States)
            {
                var child = Ui(state, go, 100, 20);
                child.AddComponent<TGraphic>();
                child.SetActive(state == "normal");
            }
            return go.AddComponent<T>();
        }

        /// <summary>
        /// A 200x60 button on a canvas with its facade, a label and a background; the prefab is
        /// activated once whole, after the extra parts that prefab adds.
        /// </summary>
        public static T Button<T>(Action<GameObject> prefab = null) where T : JButton
        {
            var canvas = Ui("Canvas");
            canvas.AddComponent<Canvas>();
            var root = Ui("button", canvas, 200, 60);
            root.SetActive(false);
            var button = root.AddComponent<T>();
            root.AddComponent<JButtonStateFacade>();
            StateObject<JStateText, TextWrapper>("label", root);
            StateObject<JStateImage, ImageWrapper>("background", root);
            if (prefab != null)
            {
                prefab(root);
            }
            root.SetActive(true);
            return button;
        }

        /// <summary>
        /// The name of the state child that is shown.
        /// </summary>
        public static string Shown(Component states)
        {
            string shown = null;
            for (int i = 0; i < states.transform.childCount; i++)
            {
                var child = states.transform.GetChild(i).gameObject;
                if (child.activeSelf)
                {
                    Assert.Null(shown);
                    shown = child.name;
                }
            }
            return shown;
        }

        public static void Frames(int count, float deltaTime)
        {
            for (int i = 0; i < count; i++)
            {
                MonoBehaviour.RunFrame(deltaTime);
            }
        }

        /// <summary>
        /// What the action writes to the console, where the engine's log goes.
        /// </summary>
        public static string Console(Action action)
        {
            var saved = System.Console.Out;
            var writer = new StringWriter();
            System.Console.SetOut(writer);
            try
            {
                action();
            }
            finally
            {
                System.Console.SetOut(saved);
            }
            return writer.ToString();
        }
    }
}
