/*
 * Checks the helpers around game UI objects: JContainer's child lookups, lifecycle callbacks and
 * size fitting, the JComponentUtil lookups, scroll arrows, the rendering agent, the rotator and
 * JInputField. Objects are built with Scene.Ui and placed through RectTransforms, so each expected
 * number is traced from the sizes and offsets given in the test. Time-dependent behaviour runs
 * through Scene.Frames. The Android input test sets the static Screen and Application values and
 * restores them in finally, so other tests keep the defaults.
 */
using System.Collections.Generic;
using System.Linq;
using Game.UI;
using GameUI.Components;
using GameUI.TextEngine;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace GameUI.Tests
{
    public class ComponentTests
    {
        /// <summary>
        /// Adds a child whose rectangle is placed by its top-left corner at (x, y), so negative y
        /// goes downward, as the size tests below rely on.
        /// </summary>
        private static GameObject TopLeftChild(GameObject parent, float x, float y, float width, float height)
        {
            var child = new GameObject("child");
            child.AddToParent(parent);
            child.AddTopLeftRectTransform(new Vector2(x, y), new Vector2(width, height));
            return child;
        }

        [Fact]
        public void ContainerFindsItsChildrenAndTheirComponents()
        {
            var root = Scene.Ui("root");
            var container = root.AddComponent<JContainer>();
            var panel = Scene.Ui("panel", root);
            var icon = Scene.Ui("icon", panel);
            var image = icon.AddComponent<Image>();
            // Paths are walked from the container's object, so panel/icon resolves but icon alone,
            // not a direct child, gives null.
            Assert.Same(icon, container.GetChild("panel/icon"));
            Assert.Same(panel, container.GetChild(0));
            Assert.Null(container.GetChild("icon"));
            // Lookups accept a type or a type name, and a base type such as Graphic finds the
            // Image.
            Assert.Same(image, container.GetChildComponent(typeof(Graphic), "panel/icon"));
            Assert.Same(image, container.GetChildComponent("Image", "panel/icon"));
            // Both forms of adding return the newly added Canvas, by name on panel and by type on
            // icon.
            var added = new[] { container.AddChildComponent("Canvas", "panel"), container.AddChildComponent(typeof(Canvas), "panel/icon") };
            Assert.Equal(new[] { panel.GetComponent<Canvas>(), icon.GetComponent<Canvas>() }, added);
            Assert.DoesNotContain(null, added);
            // Adding under a missing path returns null and logs a message that names the path.
            string log = Scene.Console(() => Assert.Null(container.AddChildComponent("Canvas", "missing")));
            Assert.Contains("missing", log);

            var inactive = Scene.Ui("inactive");
            inactive.SetActive(false);
            Scene.Ui("panel", inactive);
            // On an inactive object the lookup gives null even though the child panel exists.
            Assert.Null(inactive.AddComponent<JContainer>().GetChildComponent("RectTransform", "panel"));
            Object.Destroy(container);
            // After the container is destroyed its lookups give null.
            Assert.Null(container.GetChildComponent("Image", "panel/icon"));
        }

        [Fact]
        public void ContainerReportsVisibilityLifecycleAndMoves()
        {
            var root = Scene.Ui("root");
            var container = root.AddComponent<JContainer>();
            var calls = new List<string>();
            // The enable entry records IsActive during the callback, showing that the container
            // already counts as active when onEnable runs.
            container.onEnable = () => calls.Add("enable " + container.IsActive());
            container.onDisable = () => calls.Add("disable");
            container.onDestroy = () => calls.Add("destroy");
            container.onPositionChanged = () => calls.Add("moved");
            // Setting Visible to false deactivates the whole object, which sends the disable
            // callback.
            container.Visible = false;
            Assert.False(container.IsActive() || root.activeSelf);
            container.Visible = true;
            Scene.Frames(1, 0.01f);
            // Moving the root between frames raises onPositionChanged once, even though two frames
            // pass.
            root.transform.localPosition = new Vector3(5, 0, 0);
            Scene.Frames(2, 0.01f);
            Assert.True(container.IsActive() && !container.IsDestroyed());
            // Destroying the root sends disable and then destroy, and onDestroy is cleared
            // afterwards.
            Object.Destroy(root);
            Assert.True(container.IsDestroyed());
            Assert.Equal(new[] { "disable", "enable True", "moved", "disable", "destroy" }, calls);
            Assert.Null(container.onDestroy);
        }

        [Fact]
        public void RecalculateSizeBoundsTheActiveChildren()
        {
            var root = Scene.Ui("root");
            var container = root.AddComponent<JContainer>();
            TopLeftChild(root, 0, 0, 100, 40);
            TopLeftChild(root, 20, -50, 130, 30);
            TopLeftChild(root, 500, -500, 10, 10).SetActive(false);
            // The bounds run from x 0 to 150 (20 + 130) and from y 0 to -80 (-50 - 30), giving 150
            // by 80. The inactive child far away is left out.
            container.RecalculateSize();
            Assert.Equal(new Vector2(150, 80), root.GetComponent<RectTransform>().sizeDelta);
        }

        [Fact]
        public void RecalculateSizeAndResetPositionMovesTheBoundsToTheOrigin()
        {
            var root = Scene.Ui("root");
            var container = root.AddComponent<JContainer>();
            var first = TopLeftChild(root, 20, -10, 100, 40);
            var second = TopLeftChild(root, 50, -30, 100, 40);
            var hidden = TopLeftChild(root, 500, -500, 10, 10);
            hidden.SetActive(false);
            // The active children span x 20 to 150 and y -10 to -70, so the size is 130 by 60. The
            // root moves to the top-left of the bounds, (20, -10), and every child, including the
            // hidden one, shifts by (-20, 10).
            container.RecalculateSizeAndResetPosition();
            var rect = root.GetComponent<RectTransform>();
            Assert.Equal(new Vector2(130, 60), rect.sizeDelta);
            Assert.Equal(new Vector2(20, -10), rect.anchoredPosition);
            Assert.Equal(new[] { new Vector2(0, 0), new Vector2(30, -20), new Vector2(480, -490) },
                new[] { first, second, hidden }.Select(child => child.GetComponent<RectTransform>().anchoredPosition));
        }

        [Fact]
        public void ComponentUtilLooksUpChildrenOfAHost()
        {
            var host = Scene.Ui("host");
            var item = Scene.Ui("item", host);
            var image = item.AddComponent<Image>();
            // Each helper gives null for a null host or a missing path.
            Assert.Same(item, JComponentUtil.GetChild(host, "item"));
            Assert.Null(JComponentUtil.GetChild(null, "item"));
            Assert.Same(image, JComponentUtil.GetChildComponent<Image>(host, "item"));
            Assert.Same(image, JComponentUtil.GetChildComponent(typeof(Graphic), host, "item"));
            Assert.Null(JComponentUtil.GetChildComponent<Text>(host, "item"));
            Assert.Null(JComponentUtil.GetChildComponent<Image>(host, "missing"));
            Assert.Null(JComponentUtil.GetChildComponent(typeof(Image), null, "item"));
            // Adding twice gives two separate Canvas components, both on item.
            var added = new[] { JComponentUtil.AddChildComponent<Canvas>(host, "item"), JComponentUtil.AddChildComponent(typeof(Canvas), host, "item") };
            Assert.Equal(added, item.GetComponents<Canvas>());
            Assert.Null(JComponentUtil.AddChildComponent<Canvas>(host, "missing"));
            Assert.Null(JComponentUtil.AddChildComponent(typeof(Canvas), null, "item"));
        }

        [Fact]
        public void StateChangeableChildrenAreTheDirectChildrenOnly()
        {
            var host = Scene.Ui("host");
            var label = Scene.StateObject<JStateText, TextWrapper>("label", host);
            Scene.StateObject<JStateImage, ImageWrapper>("deeper", Scene.Ui("panel", host));
            // deeper sits under panel as a grandchild, so only the direct child label is returned.
            Assert.Equal(new IJStateChangeable[] { label }, JComponentUtil.GetStateChangeableChildren(host));
        }

        [Fact]
        public void AudioSettingPathRunsUpToTheCanvasWithItemsMerged()
        {
            var main = Scene.Ui("Main", Scene.Ui("Root"));
            main.AddComponent<Canvas>();
            var item = Scene.Ui("item_3", Scene.Ui("List", main));
            // The walk stops at Main, the object with the Canvas, so Root is left out. item_3 is
            // expected as item, so numbered entries share one path.
            Assert.Equal("Main/List/item", JComponentUtil.GetAudioSettingPath(item));
        }

        [Fact]
        public void ScrollArrowsShowWhereThereIsMoreToScroll()
        {
            var root = Scene.Ui("arrows");
            var prev = Scene.StateObject<JStateImage, ImageWrapper>("Image_arrowPrev", root);
            var next = Scene.StateObject<JStateImage, ImageWrapper>("Image_arrowNext", root);
            var arrows = root.AddComponent<JScrollViewArrow>();
            // The mask is 400 on each side and the content 1000, leaving 600 to scroll in each
            // direction.
            var mask = Scene.Ui("mask", null, 400, 400).GetComponent<RectTransform>();
            var content = Scene.Ui("content", null, 1000, 1000).GetComponent<RectTransform>();
            string Shown(float x, float y, bool isVertical)
            {
                content.localPosition = new Vector3(x, y, 0);
                arrows.UpdateArrow(mask, content, isVertical);
                // An inactive state shows that every state is written.
                return prev.GetStateComponent("over").color.a + " " + next.GetStateComponent("over").color.a;
            }
            // Vertically the content moves up with positive y. At 0 only next shows, at 100 both
            // show, and at 580, 20 short of the end, next is hidden.
            Assert.Equal("0 1", Shown(0, 0, true));
            Assert.Equal("1 1", Shown(0, 100, true));
            Assert.Equal("1 0", Shown(0, 580, true));
            // A smaller HideRate narrows the margin at the end, so 20 short of the end shows both
            // arrows again.
            arrows.HideRate = 0.01f;
            Assert.Equal("1 1", Shown(0, 580, true));
            // Horizontally the content moves left with negative x. At -2, 2 from the start, prev
            // is hidden. At -598, 2 from the end, next is hidden.
            Assert.Equal("0 1", Shown(-2, 0, false));
            Assert.Equal("1 0", Shown(-598, 0, false));
        }

        [Fact]
        public void RenderingAgentHidesGraphicsOutsideTheBoundaryAndRefreshesOnceVisible()
        {
            var viewport = Scene.Ui("viewport", null, 300, 300);
            var content = Scene.Ui("content", viewport);
            // The entry, 100 by 40 at (50, -50), lies inside the 300 by 300 viewport until the
            // content is moved up by 400.
            var entry = Scene.Ui("entry", content, 100, 40, 50, -50);
            var graphics = new Graphic[] { entry.AddComponent<Image>(), Scene.Ui("text", entry).AddComponent<Text>() };
            var agent = entry.AddComponent<JRenderingAgent>();
            agent.SetBoundary(viewport.GetComponent<RectTransform>());
            int refreshes = 0;
            agent.funcDoRefreshData = () => refreshes++;
            // Dirty data is refreshed only once the entry is visible again, so moving it out first
            // gives no refresh.
            agent.IsDataDirty = true;
            content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 400);
            Scene.Frames(1, 0.01f);
            Assert.All(graphics, graphic => Assert.False(graphic.enabled));
            Assert.Equal(0, refreshes);
            content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
            // Two frames after the move back, the graphics are enabled and the dirty data is
            // refreshed exactly once.
            Scene.Frames(2, 0.01f);
            Assert.All(graphics, graphic => Assert.True(graphic.enabled));
            Assert.Equal(1, refreshes);
        }

        [Fact]
        public void RotatorCentresThePivotInPlaceAndTurnsAboutZ()
        {
            var go = Scene.Ui("dial", null, 200, 100);
            var rect = go.GetComponent<RectTransform>();
            // A top-left pivot is set first, so centring the pivot must move the position to keep
            // the same corners.
            rect.pivot = new Vector2(0, 1);
            var before = new Vector3[4];
            rect.GetWorldCorners(before);
            // Adding the rotator sets the pivot to the centre but leaves all four world corners
            // where they were.
            var rotator = go.AddComponent<JRotator>();
            var after = new Vector3[4];
            rect.GetWorldCorners(after);
            Assert.Equal(before, after);
            Assert.Equal(new Vector2(0.5f, 0.5f), rect.pivot);
            // 450 degrees reads back as 90 and is set as a 90-degree turn about Z, and -450
            // likewise becomes a turn of -90.
            rotator.angleZ = 450;
            Assert.Equal(90, rotator.angleZ);
            Assert.Equal(Quaternion.AngleAxis(90, Vector3.forward), rect.localRotation);
            rotator.angleZ = -450;
            Assert.Equal(Quaternion.AngleAxis(-90, Vector3.forward), rect.localRotation);
        }

        [Fact]
        public void InputFieldReraisesItsEventsWithItself()
        {
            var field = Scene.Ui("field").AddComponent<JInputField>();
            var heard = new List<string>();
            field.onPointerDown.AddListener((sender, data) => heard.Add("down " + (sender == field)));
            field.onSelect.AddListener(sender => heard.Add("select " + (sender == field)));
            field.onDeSelect.AddListener(sender => heard.Add("deselect " + (sender == field)));
            field.onSubmit.AddListener(sender => heard.Add("submit " + (sender == field)));
            // Each handler raises the field's own event with the field as sender, and selecting
            // also opens the keyboard.
            field.OnPointerDown(new PointerEventData());
            field.OnSelect(new BaseEventData());
            field.OnDeselect(new BaseEventData());
            field.OnSubmit(new BaseEventData());
            Assert.Equal(new[] { "down True", "select True", "deselect True", "submit True" }, heard);
            Assert.True(field.keyboardOpen);
        }

        [Fact]
        public void HalfScreenInputOnAndroidHandsTheLayoutToTheCallback()
        {
            // Screen size and platform are static, so they are set for Android here and restored
            // in finally.
            Screen.width = 1920;
            Screen.height = 1080;
            Application.platform = RuntimePlatform.Android;
            try
            {
                // The field is 400 by 60 at (100, 50), and its text is 300 by 40 at (100, 50)
                // within it, so the centred text has its world centre at (200, 100) and its bottom
                // left at (50, 80).
                var field = Scene.Ui("field", null, 400, 60, 100, 50).AddComponent<JInputField>();
                var text = Scene.Ui("text", field.gameObject, 300, 40, 100, 50).AddComponent<Text>();
                text.font = new Font("Arial");
                text.fontSize = 24;
                text.text = field.text = "hello";
                field.textComponent = text;
                field.characterLimit = 20;
                field.isEnableHalfScreenInput = true;
                string[] values = null;
                field.RegisterOpenHalfScreen(v => values = v);
                // With half-screen input on, selecting hands the layout values to the registered
                // callback and leaves the keyboard closed. The value 1000 matches the screen
                // height of 1080 less 80.
                field.OnSelect(new BaseEventData());
                Assert.False(field.keyboardOpen);
                // Bottom left at (50, 80); 5 characters of 12 at 1.5 times; height at least 5 font sizes.
                Assert.Equal(new[] { "hello", "20", "50", "1000", "36", "90", "180" }, values);

                // With half-screen input off, selecting opens the keyboard instead.
                field.isEnableHalfScreenInput = false;
                field.OnSelect(new BaseEventData());
                Assert.True(field.keyboardOpen);
            }
            finally
            {
                Screen.width = 1280;
                Screen.height = 720;
                Application.platform = RuntimePlatform.LinuxPlayer;
            }
        }
    }
}
