/*
 * Builds one tile of the exchange list: it loads the item icon, shows the point cost and reflects
 * the stored exchange state. With no stored record, the exchange button is enabled. Lock shows the
 * lock image and disables the button. Get shows the sold-out image and hides both the button and
 * the cost.
 */
using ZalneLia;
using UnityEngine;
using UnityEngine.UI;

public class PointExchangeItemPanel : MonoBehaviour {
    
    [SerializeField]
    private Image imgItemIcon;

    [SerializeField]
    private Text txtNeedPoint;

    [SerializeField]
    private Image imgLock;

    [SerializeField]
    private Image imgSoldOut;

    [SerializeField]
    private ImageButton btnExchange;

    public Sprite IconSprite => imgItemIcon.sprite;
    public ImageButton ButtonExchange => btnExchange;

    public int GoodsID { get; private set; }

    public void SetInfo(DBMExchange master, DBTExchange? data) {
        GoodsID = master.goods_id;
        imgItemIcon.sprite = Resources.Load<Sprite>(Res.GetExchangeAssetPath(master.goods_asset_name));
        // Uses group separators with no decimals, so 12345 becomes "12,345 pt" under a culture
        // that uses commas.
        txtNeedPoint.text = string.Format("{0:#,0} pt", master.ex_point);
        if (data == null) {
            btnExchange.IsEnable = true;
        } else {
            SetGoodsState(data.Value.goodsState);
        }
    }

    /// <summary>
    /// Releases the icon loaded in SetInfo; the list popup calls this before it destroys the panel.
    /// </summary>
    public void UnloadResource() {
        Resources.UnloadAsset(imgItemIcon.sprite);
    }

    private void SetGoodsState(DBTExchange.GoodsState goodsState) {
        // States other than Lock and Get leave the tile's images as they are.
        switch (goodsState) {
            case DBTExchange.GoodsState.Lock:
                imgLock.gameObject.SetActive(true);
                btnExchange.IsEnable = false;
                break;
            case DBTExchange.GoodsState.Get:
                imgSoldOut.gameObject.SetActive(true);
                btnExchange.gameObject.SetActive(false);
                txtNeedPoint.gameObject.SetActive(false);
                break;
        }
    }
}
