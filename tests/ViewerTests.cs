// What the viewer does, through the scene that the example builds and the stand-in's frames.
// One class: the engine's state is static, so the tests run one after another.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// xUnit makes a new instance for each test, so the field initializer builds a fresh scene every
/// time, and Dispose unloads it so the static engine state does not leak into the next test.
/// </summary>
public class ViewerTests : IDisposable {
    /// <summary>
    /// Screen pixels of the top-row buttons on the default 960 by 544 screen, where that row is 100
    /// pixels tall.
    /// </summary>
    const string View = "tap 100 60", Count = "tap 270 60", Rot = "tap 380 60", Size = "tap 540 60", Exit = "tap 890 60";
    LevelManagerScr manager = Viewer.Build();

    public void Dispose() => Engine.Unload();

    /// <summary>
    /// Asserting that each line is accepted makes a mistyped command fail the test instead of
    /// silently playing nothing.
    /// </summary>
    static void Play(params string[] lines) {
        foreach (var line in lines) Assert.True(Viewer.Play(line));
    }

    string Names => string.Join(" ", manager.cardObj.Select(c => c.name));
    Transform Card(int i) => manager.cardObj[i].transform;
    float Turn(int i) => Card(i).rotation.eulerAngles.z;
    bool Picked(int i) => manager.cardObj[i].GetComponent<CardScr>().activeCard;
    static string[] Drawn(string kind) => Engine.Drawn.Where(d => d.kind == kind).Select(d => d.text).ToArray();

    /// <summary>
    /// Compares to three decimal places because positions come from float arithmetic.
    /// </summary>
    static void Near(Vector3 v, float x, float y, float z) {
        Assert.Equal(x, v.x, 3);
        Assert.Equal(y, v.y, 3);
        Assert.Equal(z, v.z, 3);
    }

    /// <summary>
    /// In the single view, card i sits at z = i, so Card0 is the one nearest the camera at z -10,
    /// and the camera size is 1.
    /// </summary>
    void Stacked() {
        for (int i = 0; i < 6; i++) {
            Near(Card(i).position, 0, 0, i);
            Near(Card(i).localScale, 1, 1.4f, 1);
            Assert.Equal(0, Turn(i));
        }
        Assert.Equal(1, Camera.main.orthographicSize);
    }

    [Fact]
    public void StartStacksCardsInSingleView() {
        // Cleared before building so that the -1 check below proves the scene's start-up sets it.
        Screen.sleepTimeout = 0;
        manager = Viewer.Build();
        Assert.Equal("Card0 Card1 Card2 Card3 Card4 Card5", Names);
        Stacked();
        Assert.Equal(-1, Screen.sleepTimeout);
        Assert.Equal(new[] { "EXIT", "Single" }, Drawn("button"));
        Assert.Equal(100, Engine.Drawn[0].rect.height);
        Assert.Equal(28, GUI.skin.button.fontSize);
    }

    [Fact]
    public void NarrowScreenKeepsSmallButtons() {
        manager = Viewer.Build(480, 272);
        // Half the screen height halves the button height (100 to 50) and the font size (28 to
        // 14).
        Assert.Equal(50, Engine.Drawn[0].rect.height);
        Assert.Equal(14, GUI.skin.button.fontSize);
    }

    [Fact]
    public void MenuHidesFiveSecondsAfterLastTouch() {
        Play("wait 4.9");
        Assert.NotEmpty(Drawn("button"));
        Play("wait 0.1");
        Assert.Empty(Drawn("button"));
        // The tap restarts the five-second count, so the menu shows again and hides 5 s after this
        // touch.
        Play("tap 480 500", "wait 4.9");
        Assert.NotEmpty(Drawn("button"));
        Play("wait 0.1");
        Assert.Empty(Drawn("button"));
    }

    [Fact]
    public void LongSwipeSendsFrontCardToBack() {
        // A 13-pixel swipe sends the front card to the back, while the 11-pixel one in
        // ShortSwipeSnapsBack does not, so the threshold lies between them.
        Play("swipe 480 272 13 0");
        Assert.Equal("Card1 Card2 Card3 Card4 Card5 Card0", Names);
        Stacked();
        // Six long swipes move each of the six cards to the back once, which gives the starting
        // order again.
        Play(Enumerable.Repeat("swipe 480 272 60 0", 6).ToArray());
        Assert.Equal("Card1 Card2 Card3 Card4 Card5 Card0", Names);
        Play(View, View);
        Assert.StartsWith("Card0 ", Names);
        Play("swipe 480 272 -60 0");
        Assert.StartsWith("Card1 ", Names);
    }

    [Fact]
    public void ShortSwipeSnapsBack() {
        Play("swipe 480 272 11 0");
        Assert.StartsWith("Card0 ", Names);
        Stacked();
    }

    [Fact]
    public void ViewButtonSwitchesSingleAndMulti() {
        Play(View);
        Assert.Equal(new[] { "EXIT", "Multi", "ROT", "SIZE", "2" }, Drawn("button"));
        Assert.Equal(3, Camera.main.orthographicSize);
        // Multi view at camera size 3 shows two turned cards at y ±1.6. The others are parked at z
        // -10, the camera's own plane, where Raycast's distance is 0, so they are never hit.
        Near(Card(0).position, 0, 1.6f, 0);
        Near(Card(1).position, 0, -1.6f, 0);
        for (int i = 0; i < 6; i++) Assert.Equal(270, Turn(i));
        for (int i = 2; i < 6; i++) Near(Card(i).position, 0, 0, -10);
        Assert.True(Picked(0));
        Play(View);
        Assert.Equal(new[] { "EXIT", "Single" }, Drawn("button"));
        Stacked();
    }

    [Fact]
    public void CountButtonCyclesLayoutsAndResetsCards() {
        // Card1 is picked, turned and grown. Count then moves to three cards, gives Card1 back its
        // base scale and turn, and makes Card0 the picked card again.
        Play(View, "tap 480 417", Rot, Size, Count);
        Near(Card(1).position, 0, 0, 0);
        Near(Card(2).position, 0, -1.6f, 0);
        Near(Card(1).localScale, 1, 1.4f, 1);
        Assert.Equal(270, Turn(1));
        Assert.True(Picked(0));
        Assert.False(Picked(1));
        // Each press shows the next card count on its button and puts that many cards at z 0,
        // going back to 2 after 6.
        foreach (var n in new[] { 4, 5, 6, 2 }) {
            Play(Count);
            Assert.Contains(n.ToString(), Drawn("button"));
            Assert.Equal(n, manager.cardObj.Count(c => c.transform.position.z == 0));
        }
    }

    [Fact]
    public void TapPicksCard() {
        // Screen y 417 becomes touch y 127. With 2 × 3 / 544 world units per pixel, that gives
        // world y (127 − 272) × 0.011 ≈ −1.6, which is Card1's centre.
        Play(View, "tap 480 417");
        Assert.True(Picked(1));
        Assert.False(Picked(0));
    }

    [Fact]
    public void TapOnEmptySpaceChangesNothing() {
        // This point lands about 4 world units to the left of both cards, so no collider is hit.
        Play(View, "tap 100 400");
        Assert.True(Picked(0));
        Assert.False(Picked(1));
    }

    [Fact]
    public void SwipeDragsPickedCardOnly() {
        Play(View, "swipe 480 417 60 -30");
        // The Began touch picks Card1 at (0, −1.6). A move of 60 pixels right and 30 up carries it
        // by (4, 2) world units, while Card0 stays put.
        Near(Card(1).position, 4, 0.4f, 0);
        Near(Card(0).position, 0, 1.6f, 0);
    }

    [Fact]
    public void RotTurnsPickedCard() {
        Play(View, Rot, Rot);
        // Each Rot adds 20 degrees: 270, then 290, then 310.
        Assert.Equal(310, Turn(0));
        Assert.Equal(270, Turn(1));
    }

    [Fact]
    public void SizeGrowsPickedCard() {
        Play(View, Size);
        // The first Size scales by 1.5 (1.4 × 1.5 = 2.1). The third reaches 2.5, and the fourth
        // returns to the base scale.
        Near(Card(0).localScale, 1.5f, 2.1f, 1.5f);
        Near(Card(1).localScale, 1, 1.4f, 1);
    }

    [Fact]
    public void FourthSizeSetsCardBack() {
        Play(View, Size, Size, Size);
        Near(Card(0).localScale, 2.5f, 3.5f, 2.5f);
        Play(Size);
        Near(Card(0).localScale, 1, 1.4f, 1);
    }

    [Fact]
    public void FreeEditionResetsLayoutAfterTwentySeconds() {
        // Screen y 127 is world y 1.6, so this swipe drags Card0, and Rot turns it to 290. The
        // reset comes between 19.9 s and 20 s of waiting.
        Play(View, "swipe 480 127 30 0", Rot, "wait 19.9");
        Assert.Equal(290, Turn(0));
        Assert.Empty(Drawn("box"));
        Play("wait 0.1");
        Assert.Equal(270, Turn(0));
        Near(Card(0).position, 0, 1.6f, 0);
        Assert.Single(Drawn("box"));
        Assert.Contains("limited to 20 secs", Drawn("label")[0]);
        Assert.Equal(new[] { "Buy Digital AR Cards S+ ED", "X" }, Drawn("button"));
        // The first tap hits the buy button, which records the store address. The second hits X,
        // which closes the box.
        Play("tap 300 462");
        Assert.Equal(new[] { "https://play.google.com/store/apps/details?id=com.lordedor.digiarcardz" }, Engine.Opened);
        Play("tap 730 20");
        Assert.Empty(Drawn("box"));
    }

    [Fact]
    public void NewLayoutCancelsLimit() {
        // After Count, and later after View, a further 20 s passes without the box appearing.
        Play(View, Rot, Count, "wait 20");
        Assert.Empty(Drawn("box"));
        Play(Size, View, "wait 20");
        Assert.Empty(Drawn("box"));
    }

    [Fact]
    public void ProEditionIsNotLimited() {
        // The flag is set after Start has already run and is still honoured, so it is read during
        // play.
        manager.proSw = true;
        Play(View, Rot, "wait 20");
        Assert.Equal(290, Turn(0));
        Assert.Empty(Drawn("box"));
    }

    [Fact]
    public void ExitAsksThenQuits() {
        var heard = new List<float>();
        // The event is static and outlives this instance, so the handler is removed within the
        // test.
        LevelManagerScr.OnBackEvent += heard.Add;
        Play(Exit);
        // The first Exit tap asks instead of quitting and raises the event with 1. Tapping at that
        // spot again while the question is shown quits.
        Assert.Equal(new[] { "Cancel", "www.lordedor.com", "EXIT?", "Single" }, Drawn("button"));
        Play("tap 750 280");
        Assert.Equal(new[] { "http://www.lordedor.com" }, Engine.Opened);
        Play(Exit);
        Assert.True(Engine.Quit);
        LevelManagerScr.OnBackEvent -= heard.Add;
        Assert.Equal(new[] { 1f }, heard);
    }

    [Fact]
    public void CancelTakesExitQuestionBack() {
        var heard = new List<float>();
        LevelManagerScr.OnBackEvent += heard.Add;
        Play(Exit, "tap 850 160");
        LevelManagerScr.OnBackEvent -= heard.Add;
        Assert.Equal(new[] { "EXIT", "Single" }, Drawn("button"));
        // Cancel raises the event again with −1 and brings back the usual top row.
        Assert.Equal(new[] { 1f, -1f }, heard);
    }
}
