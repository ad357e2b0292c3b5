/*
 * Drives the game's button family through direct calls to its pointer handlers, with Scene
 * building each button and its state children and advancing frames of 0.01 s. Each check works a
 * JButton, JShiftButton, JShrinkableButton or a bare state object and compares what is shown,
 * heard or moved against exact values. Two tests change static switches, PlayAudioFunc and
 * isTextCenter, and put them back in finally blocks so later tests see the defaults. The shared
 * Data event serves wherever the pointer position does not matter, and the polygon test builds its
 * own events because hits depend on position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game.UI;
using GameUI.Components;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using Xunit;

namespace GameUI.Tests
{
    public class ButtonTests
    {
        /// <summary>
        /// One event object serves every call that ignores position, and listeners compare against
        /// this instance to prove the data is passed through unchanged.
        /// </summary>
        private static readonly PointerEventData Data = new PointerEventData();

        [Fact]
        public void PointerEventsAndInteractableDriveTheLookOfEveryPart()
        {
            var button = Scene.Button<JButton>();
            var label = button.GetComponentsInChildren<JStateText>(true)[0];
            var background = button.GetComponentsInChildren<JStateImage>(true)[0];
            // Reads the state shown by the label and by the background and fails at once if they
            // disagree, so each recorded look is the state of both parts.
            string Look()
            {
                Assert.Equal(Scene.Shown(label), Scene.Shown(background));
                return Scene.Shown(label);
            }
            var looks = new List<string> { Look() };
            // A look is recorded after each of the twelve actions, so the expected list has
            // thirteen entries: the starting normal plus one per action.
            foreach (Action step in new Action[]
            {
                () => button.OnPointerEnter(Data), () => button.OnPointerDown(Data), () => button.OnPointerUp(Data),
                () => button.OnPointerDown(Data), () => button.OnPointerExit(Data), () => button.OnPointerUp(Data),
                () => button.OnPointerEnter(Data), () => button.OnPointerExit(Data),
                () => button.interactable = false, () => button.OnPointerEnter(Data), () => button.OnPointerDown(Data),
                () => button.interactable = true,
            })
            {
                step();
                looks.Add(Look());
            }
            // Leaving while pressed shows over, not normal, until the release. While not
            // interactable, enter and down leave disable in place. Turning interactable back on
            // gives normal, even though the pointer had entered.
            Assert.Equal(new[] { "normal", "over", "down", "over", "down", "over", "normal", "over", "normal",
                "disable", "disable", "disable", "normal" }, looks);
        }

        [Fact]
        public void FacadeAsksWhetherAChildHasAStateNotWhichItShows()
        {
            var facade = Scene.Button<JButton>().GetComponent<JButtonStateFacade>();
            // The facade is set to down, yet over still counts, because ContainsState checks
            // whether a state child exists. Pressed has no child, so it gives false.
            facade.State = "down";
            Assert.True(facade.ContainsState("over"));
            Assert.False(facade.ContainsState("pressed"));
        }

        [Fact]
        public void ListenersGetTheButtonAndDataAndClicksPlayTheSoundWhileAudioIsOn()
        {
            var button = Scene.Button<JButton>();
            var heard = new List<string>();
            UnityAction<JButton, PointerEventData> Hear(string name)
            {
                // Each listener records its name and whether it got this button and the shared
                // Data instance, so a mismatch shows up as False in the string.
                return (sender, data) => heard.Add(name + (sender == button && data == Data));
            }
            button.onPointerEnter.AddListener(Hear("enter "));
            button.onPointerDown.AddListener(Hear("down "));
            button.onPointerUp.AddListener(Hear("up "));
            button.onPointerExit.AddListener(Hear("exit "));
            int clicks = 0, sounds = 0;
            button.onClick.AddListener(() => clicks++);
            // The static audio hook is swapped for a counter and reset to null in finally, because
            // it outlives this button and would reach other tests.
            JButton.PlayAudioFunc = () => sounds++;
            try
            {
                button.OnPointerEnter(Data);
                button.OnPointerDown(Data);
                button.OnPointerUp(Data);
                button.OnPointerClick(Data);
                button.OnPointerExit(Data);
                // With audio off the second click still reaches onClick, giving two clicks but
                // only one sound.
                button.EnableAudio = false;
                button.OnPointerClick(Data);
            }
            finally
            {
                JButton.PlayAudioFunc = null;
            }
            Assert.Equal(new[] { "enter True", "down True", "up True", "exit True" }, heard);
            Assert.Equal(2, clicks);
            Assert.Equal(1, sounds);
        }

        [Fact]
        public void HoldingRepeatsTheClickFromStartTriggerTimeEveryIntervalUntilUpOrExit()
        {
            var button = Scene.Button<JButton>();
            button.EnableContinuousClick = true;
            var clicks = new List<float>();
            float start = Time.time;
            button.onClick.AddListener(() => clicks.Add(Time.time - start));
            // Held for 55 frames of 0.01 s, the button repeats its click at 0.3, 0.4 and 0.5 s.
            // The release then stops it, so the fifty frames after it add nothing.
            button.OnPointerDown(Data);
            Scene.Frames(55, 0.01f);
            button.OnPointerUp(Data);
            Scene.Frames(50, 0.01f);
            // Times are rounded to one decimal because frame times of 0.01 s held as floats are
            // not exact.
            Assert.Equal(new[] { 0.3, 0.4, 0.5 }, clicks.Select(t => Math.Round(t, 1)));
            button.OnPointerDown(Data);
            Scene.Frames(35, 0.01f);
            // The second hold lasts 35 frames, long enough for one click at 0.3 s. Leaving ends
            // the hold like a release, so the total is four.
            button.OnPointerExit(Data);
            Scene.Frames(50, 0.01f);
            Assert.Equal(4, clicks.Count);
        }

        [Fact]
        public void APressOutsideThePolygonIsDroppedAndOneInsideWorks()
        {
            var button = Scene.Button<JButton>(root => root.AddComponent<PolygonCollider2D>().points =
                new[] { new Vector2(-100, -30), new Vector2(100, -30), new Vector2(0, 30) });
            button.transform.parent.localPosition = new Vector3(300, 200, 0);
            button.EnableContinuousClick = true;
            int downs = 0, clicks = 0;
            button.onPointerDown.AddListener((sender, data) => downs++);
            button.onClick.AddListener(() => clicks++);
            var label = button.GetComponentsInChildren<JStateText>(true)[0];

            // Measured from the parent's position (300, 200), the point (390, 220) lies at (90,
            // 20). There the triangle is only about 17 wide on each side of centre, because its
            // sides narrow from 100 at y -30 to 0 at y 30. The press is dropped, so no down look,
            // listener call or repeated click follows in 0.4 s.
            button.OnPointerDown(new PointerEventData { position = new Vector2(390, 220) });
            Scene.Frames(40, 0.01f);
            Assert.Equal("normal", Scene.Shown(label));
            Assert.Equal(0, downs + clicks);

            // (300, 200) is the local origin, inside the triangle. The 40 frames reach the first
            // repeat at 0.3 s but not the next, giving one click. The release adds none, because
            // no click event is sent.
            button.OnPointerDown(new PointerEventData { position = new Vector2(300, 200) });
            Scene.Frames(40, 0.01f);
            button.OnPointerUp(Data);
            Assert.Equal(1, downs);
            Assert.Equal(1, clicks);
        }

        [Fact]
        public void DisablingGreysEveryImageAndStopsClicksUnlessAskedAndActivatingRestores()
        {
            var button = Scene.Button<JButton>();
            var images = button.GetComponentsInChildren<ImageWrapper>(true);
            foreach (var image in images)
            {
                // Half-transparent red gives distinct channels, so greying can be told apart and
                // the alpha can be checked to stay at 0.5.
                image.color = new Color(1, 0, 0, 0.5f);
            }
            int clicks = 0;
            button.onClick.AddListener(() => clicks++);
            void AssertColor(float r, float g)
            {
                Assert.All(images, image =>
                {
                    Assert.Equal(r, image.color.r, 5);
                    Assert.Equal(g, image.color.g, 5);
                    Assert.Equal(image.color.g, image.color.b, 5);
                    Assert.Equal(0.5f, image.color.a);
                });
            }

            // Disabling with no argument stops clicks, and red 1, green 0 turns into grey 0.299 in
            // every channel.
            button.SetButtonDisable();
            button.OnPointerClick(Data);
            AssertColor(0.299f, 0.299f);
            Assert.Equal(0, clicks);
            // Passing true keeps the grey look but lets clicks through.
            button.SetButtonDisable(true);
            button.OnPointerClick(Data);
            AssertColor(0.299f, 0.299f);
            Assert.Equal(1, clicks);
            // Activating restores the colour set before, red 1 and green 0, and clicks keep
            // working.
            button.SetButtonActive();
            button.OnPointerClick(Data);
            AssertColor(1, 0);
            Assert.Equal(2, clicks);
        }

        [Fact]
        public void LabelTextAndAlignmentReachEveryStateOfTheDirectChildLabels()
        {
            var button = Scene.Button<JButton>();
            // The texts are fetched before the changes, so the assertion covers every state child,
            // not only the one shown.
            var texts = button.Label.GetAllStateTextComponent();
            button.ChangeButtonText("OK");
            button.SetButtonTextAligment(TextAnchor.LowerRight);
            Assert.All(texts, text => Assert.Equal(("OK", TextAnchor.LowerRight), (text.text, text.alignment)));
            // Label is expected to be the JStateText on the direct child named label.
            Assert.Same(button.transform.Find("label").GetComponent<JStateText>(), button.Label);

            // isTextCenter is static and takes effect for a button built after it is set, so it is
            // set before the second button is built and reset in finally.
            JButton.isTextCenter = true;
            try
            {
                var centred = Scene.Button<JButton>();
                Assert.All(centred.Label.GetAllStateTextComponent(), text => Assert.Equal(TextAnchor.MiddleCenter, text.alignment));
            }
            finally
            {
                JButton.isTextCenter = false;
            }

            // Once the label object is destroyed, Label gives null instead of a stale component.
            UnityEngine.Object.Destroy(button.Label.gameObject);
            Assert.Null(button.Label);
        }

        [Fact]
        public void ShiftButtonSlidesOnePercentRightAndDownOnEnterAndBackOnExit()
        {
            var button = Scene.Button<JShiftButton>();
            var rect = button.GetComponent<RectTransform>();
            Scene.Frames(1, 0.01f);
            button.OnPointerEnter(Data);
            // After 4 of about 10 frames the slide is partway. The end values, 2 right and 0.6
            // down, fit one percent of a 200 by 60 button.
            Scene.Frames(4, 0.01f);
            Assert.InRange(rect.anchoredPosition.x, 0.1f, 1.9f);
            Scene.Frames(6, 0.01f);
            Assert.Equal(2f, rect.anchoredPosition.x, 4);
            Assert.Equal(-0.6f, rect.anchoredPosition.y, 4);
            button.OnPointerExit(Data);
            // Eleven frames after the exit bring it fully back to the origin.
            Scene.Frames(11, 0.01f);
            Assert.Equal(0f, rect.anchoredPosition.x, 4);
            Assert.Equal(0f, rect.anchoredPosition.y, 4);

            button.OnPointerEnter(Data);
            Scene.Frames(3, 0.01f);
            // Deactivating in the middle of a slide puts the button straight back at zero without
            // further frames.
            button.gameObject.SetActive(false);
            Assert.Equal(Vector2.zero, rect.anchoredPosition);
        }

        [Fact]
        public void ShrinkableButtonGrowsOnEnterMovingByHalfTheGrowthAndShrinksBackOnExit()
        {
            var button = Scene.Button<JShrinkableButton>();
            var rect = button.GetComponent<RectTransform>();
            void AssertLook(float scale, float x, float y)
            {
                Assert.Equal(scale, rect.localScale.x, 4);
                Assert.Equal(x, rect.anchoredPosition.x, 4);
                Assert.Equal(y, rect.anchoredPosition.y, 4);
            }
            Scene.Frames(1, 0.01f);
            button.OnPointerEnter(Data);
            Scene.Frames(11, 0.01f);
            // At scale 1.08 a 200 by 60 button grows by 16 and 4.8, and moving by half of that
            // gives x -8 and y 2.4.
            AssertLook(1.08f, -8, 2.4f);
            button.OnPointerExit(Data);
            Scene.Frames(11, 0.01f);
            AssertLook(1, 0, 0);

            button.OnPointerEnter(Data);
            Scene.Frames(3, 0.01f);
            // Deactivating in the middle of the growth resets scale and position at once.
            button.gameObject.SetActive(false);
            AssertLook(1, 0, 0);
            button.gameObject.SetActive(true);
            // With IsShrinkable off, entering leaves scale and position unchanged.
            button.IsShrinkable = false;
            button.OnPointerEnter(Data);
            Scene.Frames(11, 0.01f);
            AssertLook(1, 0, 0);
        }

        [Fact]
        public void StateTextSettingsReachEveryState()
        {
            var label = Scene.StateObject<JStateText, TextWrapper>("label", Scene.Ui("root"));
            var texts = label.GetAllStateTextComponent();
            // The label has four state children, and each one receives every setting below.
            Assert.Equal(4, texts.Length);
            label.ChangeAllStateText("a b c");
            label.ChangeAllStateTextAlignment(TextAnchor.UpperRight);
            label.ChangeAllStateTextFontSize(20);
            label.SetDimensionsDirty();
            label.SetContinuousDimensionsDirty(true);
            // Alpha above 1 is clamped to 1.
            label.Alpha = 1.5f;
            Assert.Equal(1f, label.Alpha);
            label.Alpha = 0.25f;
            Assert.All(texts, text => Assert.Equal(("a b c", TextAnchor.UpperRight, 20, 0.25f, true, true),
                (text.text, text.alignment, text.fontSize, text.color.a, text.dimensionsDirty, text.continuousDimensionDirty)));

            // Only the text of the state being shown gets no-break spaces, while other states such
            // as texts[1] keep plain spaces.
            label.Replace2NoBreakingSpace();
            Assert.Equal("a\u00A0b\u00A0c", label.CurrentText.text);
            Assert.Equal("a b c", texts[1].text);
            // Clear empties the text of every state.
            label.Clear();
            Assert.All(texts, text => Assert.Equal(string.Empty, text.text));
        }

        [Fact]
        public void StateTextHeightFollowsTheWrappedTextOfOneStateOrAll()
        {
            var label = Scene.StateObject<JStateText, TextWrapper>("label", Scene.Ui("root"));
            var texts = label.GetAllStateTextComponent();
            foreach (var text in texts)
            {
                text.font = new Font("Arial");
                text.fontSize = 20;
            }
            // Ten characters fit the 100 wide state objects, so sixteen take two lines of 20.
            label.ChangeAllStateText("0123456789abcdef");
            // Only the shown state, texts[0], is rewrapped to 40 while texts[1] stays at 20, and
            // the label's own size follows the shown state.
            label.RecalculateCurrentStateHeight();
            Assert.Equal(new Vector2(100, 40), texts[0].GetComponent<RectTransform>().sizeDelta);
            Assert.Equal(new Vector2(100, 20), texts[1].GetComponent<RectTransform>().sizeDelta);
            Assert.Equal(new Vector2(100, 40), label.GetComponent<RectTransform>().sizeDelta);
            Assert.True(texts[0].dimensionsDirty);
            // Recalculating all states brings every one of them to two lines.
            label.RecalculateAllStateHeight();
            Assert.All(texts, text => Assert.Equal(40, text.GetComponent<RectTransform>().sizeDelta.y));
        }

        [Fact]
        public void StatesAreTheChildrenByName()
        {
            var image = Scene.StateObject<JStateImage, ImageWrapper>("image", Scene.Ui("root"));
            image.State = "down";
            // An unknown state name is ignored, so down stays shown.
            image.State = "pressed";
            Assert.Equal("down", image.State);
            Assert.Equal("down", Scene.Shown(image));
            // Child 2 is the down state, so the lookups by name and by index agree, and index 4 is
            // past the four states.
            var down = image.transform.GetChild(2).gameObject;
            Assert.Same(down, image.GetStateGameObject("down"));
            Assert.Same(down, image.GetStateGameObject(2));
            Assert.Null(image.GetStateGameObject("pressed"));
            Assert.Null(image.GetStateGameObject(4));
            Assert.Equal(4, image.StateCount);

            // Raycasts count as valid, whatever the point, until Raycast is turned off.
            Assert.True(image.IsRaycastLocationValid(Vector2.zero, null));
            image.Raycast = false;
            Assert.False(image.IsRaycastLocationValid(Vector2.zero, null));

            // The list read back has five entries, of which only entries 2 and 4 are expected to
            // be set. Entry 2 is the container on the down child.
            image.AddAllStateComponent<JContainer>();
            var containers = image.GetAllStateComponent<JContainer>();
            Assert.Equal(new[] { false, false, true, false, true }, containers.Select(c => c != null));
            Assert.Same(down.GetComponent<JContainer>(), containers[2]);

            // An object without state children counts as one state and serves itself for normal.
            var single = Scene.Ui("single").AddComponent<JStateImage>();
            Assert.Equal(1, single.StateCount);
            Assert.Same(single.gameObject, single.GetStateGameObject("normal"));
        }
    }
}
