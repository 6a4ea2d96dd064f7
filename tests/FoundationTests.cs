using System.Collections.Generic;
using System.Linq;
using Steamworks;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ZalneLia.Extension.UIComponent;
using ZalneLia.Foundation;
using ZalneLia.Foundation.Math;
using Xunit;

public class FoundationTests : EngineTest
{
    public class Handler : MonoBehaviour
    {
        public readonly List<ZLReactor> clicks = new List<ZLReactor>();
        public void OnClickButton(ZLReactor sender) { clicks.Add(sender); }
    }

    public class ChoiceView : ZLView
    {
        public void Choose(int action)
        {
            selectedAction = action;
            Hide();
        }
    }

    static ZLUIButton MakeButton(out Handler handler)
    {
        var button = new GameObject("Button").AddComponent<ZLUIButton>();
        handler = new GameObject("Handler").AddComponent<Handler>();
        // The handler's method is named as a string and must match Handler.OnClickButton.
        button.SetActionMethod(handler, "OnClickButton");
        EngineHost.RunFrames(1);
        return button;
    }

    [Fact]
    public void ButtonCallsItsHandlerOnceTheReactionTimeHasPassedAfterAClick()
    {
        Handler handler;
        var button = MakeButton(out handler);

        button.OnPointerDown(new PointerEventData());
        button.OnPointerUp(new PointerEventData());
        // The click does not call the handler at once. The button stays reacting until its
        // reaction time has passed.
        Assert.True(button.IsReactNow);
        Assert.Empty(handler.clicks);

        // Waits up to 120 frames.
        EngineHost.RunUntil(() => handler.clicks.Count > 0, 120);

        Assert.Equal(new ZLReactor[] { button }, handler.clicks);
        Assert.True(Time.unscaledTime >= button.ReactionTime);
        Assert.False(button.IsReactNow);
    }

    [Fact]
    public void ButtonLeftBetweenDownAndUpDoesNotCallItsHandler()
    {
        Handler handler;
        var button = MakeButton(out handler);

        button.OnPointerDown(new PointerEventData());
        // Leaving between down and up cancels the click, so the second that follows calls nothing.
        button.OnPointerExit(new PointerEventData());
        button.OnPointerUp(new PointerEventData());
        EngineHost.RunSeconds(1f);

        Assert.Empty(handler.clicks);
        Assert.False(button.IsReactNow);
    }

    [Fact]
    public void AButtonDisabledWhileHoveredGetsItsOwnSpriteBackWhenEnabled()
    {
        var go = new GameObject("Button");
        var own = BlankSprite();
        go.AddComponent<Image>().sprite = own;
        var button = go.AddComponent<ImageButton>();
        GamePlayScene.Set(button, "spriteMouseOver", BlankSprite());
        GamePlayScene.Set(button, "spriteDisable", BlankSprite());

        // Disabling while hovered and then enabling must restore the image's own sprite, not the
        // hover or disabled one.
        button.SetFocus();
        button.IsEnable = false;
        button.IsEnable = true;

        Assert.Same(own, go.GetComponent<Image>().sprite);
    }

    [Fact]
    public void ShowChildViewTurnsTheParentOffAndHideTurnsItOnBeforeTheCloseDelegate()
    {
        var parent = new GameObject("Parent").AddComponent<ZLView>();
        var child = new GameObject("Child").AddComponent<ChoiceView>();
        child.gameObject.SetActive(false);
        ZLView closed = null;
        int action = 0;

        bool parentEnabledOnClose = false;

        // The delegate records whether the parent is enabled at the moment it runs, so the order
        // of the two steps can be checked.
        parent.ShowChildView(child, (view, act) => { closed = view; action = act; parentEnabledOnClose = parent.IsEnable; });
        Assert.False(parent.IsEnable);
        Assert.True(child.gameObject.activeSelf);
        Assert.Same(child, parent.ChildView);
        Assert.Same(parent, child.parentView);

        child.Choose(2);

        Assert.Same(child, closed);
        Assert.Equal(2, action);
        Assert.True(parentEnabledOnClose);
        Assert.False(child.gameObject.activeSelf);
        Assert.Null(parent.ChildView);
    }

    [Fact]
    public void StageSelectFocusesWithNoStageButtonsAndRankPagesWrapAtBothEnds()
    {
        // With no stage buttons, changing focus must not throw.
        Call(Inactive<StageSelectView>(), "ChangeFocus", 2);
        Assert.Equal(0, ZLMath.IndexOperation(2, -1));

        var rank = Inactive<RankPopup>();
        var title = new GameObject("Title").AddComponent<Text>();
        GamePlayScene.Set(rank, "lblRankingName", title);
        GamePlayScene.Set(rank, "scrollRank", new GameObject("Scroll").AddComponent<ScrollRect>());

        // From the first page, previous wraps to the last, page 6; next from there wraps back to
        // page 1.
        Call(rank, "OnSelectPrevious", (ZLReactor)null);
        Assert.EndsWith("-6", title.text);
        Call(rank, "OnSelectNext", (ZLReactor)null);
        Assert.EndsWith("-1", title.text);
    }

    /// <summary>The sound effects a screen plays, as the scene's SoundManager holds them.</summary>
    static void Sounds()
    {
        // One clip per Res.SE value is loaded from Sound/SE/<index>, so list positions follow the
        // enum's order.
        GamePlayScene.Set(new GameObject("SoundManager").AddComponent<SoundManager>(), "clipListSE", Enumerable.Range(0, System.Enum.GetValues(typeof(Res.SE)).Length).Select(i => Resources.Load<AudioClip>("Sound/SE/" + i)).ToList());
    }

    /// <summary>A stage grid of the given number of buttons, the focus on index, then a move; gives where the focus lands.</summary>
    static int MoveOnGrid<T>(int buttons, int index, string move) where T : Component
    {
        var view = Inactive<T>();
        var list = new List<StageSelectButton>();
        for (int i = 0; i < buttons; i++) list.Add(Inactive<StageSelectButton>());
        GamePlayScene.Set(view, "btnStageList", list);
        GamePlayScene.Set(view, "cursor", Inactive<ButtonCursor>());
        // Only the challenge view needs a scroll rect.
        if (view is ChallengeModeView) GamePlayScene.Set(view, "scrStageList", new GameObject("Scroll").AddComponent<ScrollRect>());
        GamePlayScene.Set(view, "m_StageIndex", index);
        Call(view, move);
        // Reads back the index that was set above.
        return (int)view.GetType().GetField("m_StageIndex", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(view);
    }

    [Fact]
    public void GridMovesOnAShorterLastRowStayOnTheStageButtons()
    {
        Sounds();
        // The challenge grid is 5 wide: 7 buttons leave 5 and 6 in the last row.
        Assert.Equal(2, MoveOnGrid<ChallengeModeView>(7, 2, "InputStageDown"));
        // Right from the last button wraps to the row's first, 5, and left from 5 wraps to 6.
        Assert.Equal(5, MoveOnGrid<ChallengeModeView>(7, 6, "InputStageRight"));
        Assert.Equal(6, MoveOnGrid<ChallengeModeView>(7, 5, "InputStageLeft"));
        // A character's stage grid is 3 by 2.
        Assert.Equal(1, MoveOnGrid<StageSelectView>(2, 1, "InputStageDown"));
    }

    [Fact]
    public void PopupsTakeAPointerLeavingAfterTheMouseClearedTheFocusAndConfirmWithoutACursor()
    {
        Sounds();
        foreach (var popup in new Component[] { Inactive<GameResultPopup>(), Inactive<StageClearPopup>() })
        {
            var button = Inactive<ImageButton>();
            button.SetFocus();
            GamePlayScene.Set(popup, "focusBtns", new[] { button });
            // -1 means the popup records no focused button, as after the mouse cleared it. The
            // pointer leaving must still take the button's focus away.
            GamePlayScene.Set(popup, "m_IdxFocusedBtn", -1);
            Call(popup, "OnExitFocus", button);
            Assert.False(button.HasFocus);
        }

        var round = Inactive<RoundClearPopup>();
        var next = new GameObject("Next").AddComponent<ImageButton>();
        var handler = new GameObject("Handler").AddComponent<Handler>();
        next.SetActionMethod(handler, "OnClickButton");
        next.SetFocus();
        GamePlayScene.Set(round, "btnNextRound", next);
        // No cursor is set, and deciding must still click the focused next button.
        Call(round, "DecideFocusedStage");
        EngineHost.RunSeconds(1);
        Assert.Equal(new ZLReactor[] { next }, handler.clicks);
    }

    [Fact]
    public void SingletonBehaviourKeepsOneInstanceAndRemovesASecond()
    {
        var first = GameValues.Instance;
        var second = new GameObject("Another").AddComponent<GameValues>();
        // The second instance is removed only after a frame runs.
        EngineHost.RunFrames(1);

        Assert.Same(first, GameValues.Instance);
        // This uses == rather than Assert.Null because a destroyed UnityEngine.Object equals null
        // only through its overloaded operator.
        Assert.True(second == null);
        Assert.Single(Object.FindObjectsOfType<GameValues>());
    }

    [Fact]
    public void SteamManagersLicenceCheckQuitsTheGameAndLeavesSteamUninitialised()
    {
        EngineHost.RunInitializeMethods(typeof(SteamManager).Assembly);

        // After the failed licence check Steam stays uninitialised, a quit is requested, and the
        // player name comes back empty.
        Assert.False(SteamManager.Initialized);
        Assert.True(EngineHost.QuitRequested);
        Assert.Equal("", SteamManager.Instance.GetMyName());
    }
}
