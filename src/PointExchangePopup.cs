/*
 * Lists every exchangeable item in a six-column grid, lets the player pick one with mouse,
 * keyboard or gamepad, and runs the exchange after confirmation. On show, ReloadInfo destroys and
 * rebuilds every item panel from the master and stored exchange records, updates the point total
 * and checks the all-exchanged achievement. Items obtained before this showing are moved to the
 * end of the grid. Items obtained during it stay in place because their ids are kept in
 * m_HasExchangeGoodsID. OK in the confirm popup exchanges the item, deducts the points, saves and
 * rebuilds the list.
 */
using ZalneLia;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ZalneLia.Extension.UIComponent;
using ZalneLia.Steamworks;

public class PointExchangePopup: BasePopup {
    [SerializeField]
    private Text txtPoint;

    [SerializeField]
    private PointExchangeItemPanel pnlItemBase;

    [SerializeField]
    private ScrollRect scrItemList;

    [SerializeField]
    private PointExchangeConfirmPopup pointExchangeConfirmPopup;

    private int m_SelectedGoodsID;
    /// <summary>
    /// Grid index of the keyboard/gamepad focus; it indexes pnlItemList, whose order matches the
    /// on-screen order.
    /// </summary>
    private int m_SelectedNodeIndex;

    private DBTPlayerCache PlayerTransaction => DBModel.Instance.dbtPlayerCache;
    private DBMExchangeCache ExchangeMaster => DBModel.Instance.dbmExchangeCache;
    private DBTExchangeCache ExchangeTransaction => DBModel.Instance.dbtExchangeCache;

    /// <summary>
    /// The cursor sits this many world units left of the focused item's button.
    /// </summary>
    private const float OffsetX = 1.25f;

    private List<PointExchangeItemPanel> pnlItemList = new List<PointExchangeItemPanel>();
    private const int Cols = 6;

    protected override void OnShowPrepare() {
        base.OnShowPrepare();
        scrItemList.verticalNormalizedPosition = 1f;
        m_SelectedNodeIndex = 0;
        m_SelectedGoodsID = 0;

        // Clearing this on each show sends items bought during the previous showing to the end of
        // the list.
        m_HasExchangeGoodsID.Clear();
        ReloadInfo();
    }

    protected override void OnShowAnimFinish() {
        base.OnShowAnimFinish();

        if( !InputManager.Instance.IsIuputMouse) {
            ChangeFocus(0);
        }
    }

    protected override void Update() {
        base.Update();
        CheckInput();
    }

    private void InputDecide() {
        // Expects pnlItemList to be non-empty, with m_SelectedNodeIndex inside its range.
        var img = pnlItemList[m_SelectedNodeIndex];
        var btn = pnlItemList[m_SelectedNodeIndex].ButtonExchange;
        if (!btn.IsEnable || !btn.isActiveAndEnabled) return;

        btn.CallEventAction();
        Res.Play(Res.SE.Decide);
    }

    /// <summary>
    /// Row-major layout: index 13 is row 2, column 1, and GetIndex(1, 2) gives back 13.
    /// </summary>
    private int GetRow(int index) {
        return index / Cols;
    }
    private int GetCol(int index) {
        return index % Cols;
    }

    private int GetIndex(int col, int row) {
        return row * Cols + col;
    }

    private void ChangeFocus(int index) {
        var img = pnlItemList[index];
        var btn = pnlItemList[index].ButtonExchange;

        // The cursor becomes a child of the panel, which is why DeleteItemList reparents it before
        // destroying panels.
        btnCursor.transform.SetParent(img.transform, false);
        var pos = btn.transform.position;
        pos.x -= OffsetX;
        btnCursor.transform.position = pos;
        btnCursor.gameObject.SetActive(true);

        Res.Play(Res.SE.MouseOver);

        // Scrolls by row: rows 0–1 show the top, row 2 the middle and row 3 or later the bottom,
        // so index 14 (row 2) scrolls to 0.5.
        if (GetRow(index) < 2) {
            scrItemList.verticalNormalizedPosition = 1f;

        }
        if (2 <= GetRow(index) && GetRow(index) < 3) {
            scrItemList.verticalNormalizedPosition = 0.5f;
        }
        if (GetRow(index) >= 3) {
            scrItemList.verticalNormalizedPosition = 0f;
        }
    }

    private void InputNodeRight() {
        // From column 5 it wraps to column 0 of the same row, so index 11 goes to 6. On the last
        // item of a short row the index stays where it is.
        if (GetCol(m_SelectedNodeIndex) == (Cols - 1)) {
            m_SelectedNodeIndex -= Cols - 1;
        }
        else if (m_SelectedNodeIndex + 1 < pnlItemList.Count) {
            m_SelectedNodeIndex++;
        }
        ChangeFocus(m_SelectedNodeIndex);
    }

    private void InputNodeLeft() {

        // From column 0 it wraps to column 5 of the same row, clamped to the last item: with 8
        // items, index 6 gives 11, which is clamped to 7.
        if (GetCol(m_SelectedNodeIndex) <= 0) {
            m_SelectedNodeIndex += Cols - 1;
            if (m_SelectedNodeIndex > pnlItemList.Count - 1) {
                m_SelectedNodeIndex = pnlItemList.Count - 1;
            }
        }
        else if (m_SelectedNodeIndex - 1 >= 0) {
            m_SelectedNodeIndex--;
        }
        ChangeFocus(m_SelectedNodeIndex);
    }

    private void InputNodeUp() {
        // With a single row there is nowhere to move vertically.
        if( GetRow( pnlItemList.Count -1) <= 0) return;
        var col = GetCol(m_SelectedNodeIndex);
       
        // From the top row it wraps to the same column in the last row, or the row above if the
        // last row is too short. With 14 items, index 4 gives GetIndex(4, 2) = 16, which is past
        // 13, so it falls back to 10.
        if (GetRow(m_SelectedNodeIndex) == 0) {
            var row = GetRow(pnlItemList.Count -1);
            var index = GetIndex(col, row);
            if(index > pnlItemList.Count -1 && row -1 >= 0) {
                index = GetIndex(col, row -1);
            }
            m_SelectedNodeIndex = index;
        } else {
            m_SelectedNodeIndex -= Cols;
        }
        ChangeFocus(m_SelectedNodeIndex);
    }

    private void InputNodeDown() {
        if (GetRow(pnlItemList.Count - 1) <= 0) return;
        var col = GetCol(m_SelectedNodeIndex);

        // From the last row it wraps to the same column in row 0. Otherwise it moves down one row,
        // clamped to the last item: with 14 items, index 10 gives 16, clamped to 13.
        if (GetRow(m_SelectedNodeIndex) == GetRow(pnlItemList.Count - 1)) {
            m_SelectedNodeIndex = GetIndex(col, 0);
        }
        else {
            m_SelectedNodeIndex += Cols;
            if (m_SelectedNodeIndex > pnlItemList.Count - 1) {
                m_SelectedNodeIndex = pnlItemList.Count - 1;
            }
        }
        ChangeFocus(m_SelectedNodeIndex);
    }

    private void CheckInput() {

        if (!IsEnable) return;

        if(InputManager.Instance.IsIuputMouse) {
            btnCursor.Hide();
        }

        if (PadInput.GetTriggerNow(PadInput.TriggerButtonB) || Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.Space)) {
            InputDecide();
        } else if (PadInput.GetTriggerNow(PadInput.TriggerRight) || Input.GetKeyDown(KeyCode.RightArrow) || Input.GetKeyDown(KeyCode.D)) {
            InputNodeRight();

        } else if (PadInput.GetTriggerNow(PadInput.TriggerLeft) || Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.A)) {
            InputNodeLeft();
        } else if (PadInput.GetTriggerNow(PadInput.TriggerUp) || Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.W)) {
            InputNodeUp();
        } else if (PadInput.GetTriggerNow(PadInput.TriggerDown) || Input.GetKeyDown(KeyCode.DownArrow) || Input.GetKeyDown(KeyCode.S)) {
            InputNodeDown();
        }
    }

    private void ReloadInfo() {

        DeleteItemList();
        CreateItemList();
        // Assumes the player record exists; the boolean result of the achievement check is not
        // used.
        txtPoint.text = string.Format("{0:#,0} pt", PlayerTransaction.GetFirst().Value.exchange_pt);
        CheckAllExchangeAchievement();
    }

    private void DeleteItemList() {
        // Moves the cursor off any item panel first, so destroying the panels does not destroy it.
        btnCursor.transform.SetParent(transform, false);
        btnCursor.gameObject.SetActive(false);
        foreach (var item in pnlItemList) {
            if(item != null) {
                item.UnloadResource();
                Destroy(item.gameObject);
            }
        }
        pnlItemList.Clear();
    }

    private void CreateItemList() {
        var master = ExchangeMaster.GetAllRecords();
        List<PointExchangeItemPanel> unListed = new List<PointExchangeItemPanel>();
        for (int i = 0; i < master.Count; i++) {
            var d = master[i];
            var trans = ExchangeTransaction.Find(d.goods_id);
            var instant = Instantiate(pnlItemBase);
            pnlItemList.Add(instant);
            instant.transform.SetParent(scrItemList.content, false);
            instant.SetInfo(d, trans);
            instant.gameObject.SetActive(true);
            // OnClickItemSelect finds the panel as the button's parent, so the button must be a
            // direct child of the panel.
            instant.ButtonExchange.SetActionMethod(this, nameof(OnClickItemSelect));

            // Items obtained before this showing are taken out of their place in the list and
            // collected for the end.
            if (trans != null && trans.Value.goodsState == DBTExchange.GoodsState.Get && !m_HasExchangeGoodsID.Contains(trans.Value.goods_id)) {
                unListed.Add(instant);
                pnlItemList.RemoveAt(pnlItemList.Count - 1);
            }
        }

        foreach (var unList in unListed) {
            // Moving them to the end of both the hierarchy and the list keeps the grid index maths
            // in line with the visual layout.
            unList.transform.SetAsLastSibling();
            pnlItemList.Add(unList);
        }

    }

    private void OnClickItemSelect(ZLReactor sender) {
        var button = sender.transform.parent.GetComponent<PointExchangeItemPanel>();
        var goodsId = button.GoodsID;
        m_SelectedGoodsID = goodsId;

        // The confirm popup is shown first and then filled; canExchange is true when the cost is
        // no more than the player's points (equal is enough).
        ShowChildView(pointExchangeConfirmPopup, OnCloseExchangeConfirm);

        var data = ExchangeMaster.Find(m_SelectedGoodsID);
        var canExchange = data.Value.ex_point <= PlayerTransaction.GetFirst().Value.exchange_pt;
        pointExchangeConfirmPopup.SetInfo(button.IconSprite, canExchange);
    }

    private List<int> m_HasExchangeGoodsID = new List<int>();

    /// <summary>
    /// -1 means Back or cancel, so only the popup is closed; any other code runs the exchange.
    /// </summary>
    private void OnCloseExchangeConfirm(ZLView sender, int action) {
        if (action == -1) {
            pointExchangeConfirmPopup.Close();
            return;
        }

        // Exceptions from these steps are caught, so the confirm popup below still closes.
        try {
            var dataMaster = ExchangeMaster.Find(m_SelectedGoodsID);
            // The id is recorded before the rebuild, so the just-exchanged item keeps its grid
            // slot instead of moving to the end.
            m_HasExchangeGoodsID.Add(m_SelectedGoodsID);
            ExchangeModel.Instance.ExchangeGoods(m_SelectedGoodsID);
            PlayerModel.Instance.UsePoint(dataMaster.Value.ex_point);
            DBModel.Instance.Save();
            ReloadInfo();
        } catch (Exception) {
        }



        pointExchangeConfirmPopup.Close();

        if (!InputManager.Instance.IsIuputMouse) {
            // The index is unchanged and the item kept its slot, so focus returns to the same item
            // after the rebuild.
            ChangeFocus(m_SelectedNodeIndex);
        }
    }

    public void OnClose() {
        ClosePopup(-1);
    }

    /// <summary>
    /// すべて解放していたら解放する
    /// </summary>
    private bool CheckAllExchangeAchievement() {
        // Returns false at the first item with no record or a state other than Get. If every
        // record is Get, or the master has no records at all, it unlocks the achievement if it is
        // not already unlocked.
        foreach (var masterData in ExchangeMaster.GetAllRecords()) {
            var data = ExchangeTransaction.Find(masterData.goods_id);
            if (data != null) {
                if (data.Value.goodsState != DBTExchange.GoodsState.Get) return false;
            } else {
                return false;
            }
        }

        var id = SteamDef.ToKey(SteamDef.AchievementID.AllExchanged);
        var steam = SteamAchievement.Instance;
        if (!steam.IsUnlocked(id)) {
            steam.Unlock(id);
        }

        return true;
    }
}
