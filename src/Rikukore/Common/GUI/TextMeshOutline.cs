/*
 * Draws an outline around a TextMesh by keeping eight child TextMesh copies behind it. Reset runs
 * in the editor. It collects any existing child TextMeshes, or creates eight new ones with a
 * copied material and a sorting order one below the parent. In each LateUpdate, every copy takes
 * the text and font settings of the main TextMesh and is colored with outlineColor. Each copy is
 * then moved a few screen pixels away in one of eight directions through Camera.main. LateUpdate
 * relies on Awake having cached the TextMesh first.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Rikukore.Common.GUI
{
    public class TextMeshOutline : MonoBehaviour
    {
        TextMesh textMesh = null;
        MeshRenderer meshRenderer = null;

        /// <summary>
        /// Scales the unit offsets from GetOffset in screen pixels; for example, 2 moves index 0 to
        /// (0, 2, 0), two pixels up.
        /// </summary>
        [SerializeField] private float pixelSize = 1f;
        [SerializeField] private Color outlineColor = Color.black;
        /// <summary>
        /// Serialized, so the children that Reset finds or creates stay linked in the scene.
        /// </summary>
        [SerializeField] private List<TextMesh> outlineList = new List<TextMesh>();

        // 8方向に1個ずつアウトラインを設置
        private const int NumOfOutLineObject = 8;

        private void Awake()
        {
            // textMesh is set only here, and Reset does not fill it, so LateUpdate needs Awake to
            // have run.
            textMesh = GetComponent<TextMesh>();
            meshRenderer = GetComponent<MeshRenderer>();
        }

        private void Reset()
        {
            // Fetched again here because Reset can run in the editor before Awake; the material
            // and sorting layer below come from it.
            meshRenderer = GetComponent<MeshRenderer>();

            // 現在アタッチされているテキストを見やすくするため、
            // my以外の自分の子を子のアウトラインとして配置する

            // 子のアウトラインつきテキストを検索
            outlineList = new List<TextMesh>(GetComponentsInChildren<TextMesh>())
                .FindAll(t => t.gameObject != this.gameObject);
            // Existing outline children are kept as they are; only with none are they made.
            if (outlineList.Count > 0)
                return;
            outlineList.Clear();

            // 子が存在しない場合は、子を作ってアウトラインとして追加
            for (int i = 0; i < NumOfOutLineObject; ++i)
            {
                TextMesh outline = new GameObject("OutLine").AddComponent<TextMesh>();
                // Parenting keeps each outline moving with the text, and a later Reset finds it
                // again as a child.
                outline.transform.parent = this.transform;
                outline.transform.localScale = new Vector3(1f, 1f, 1f);
                outline.transform.localEulerAngles = Vector3.zero;
                // Copying the layer lets the same cameras and culling masks draw the outlines as
                // the main text.
                outline.gameObject.layer = this.gameObject.layer;
                outlineList.Add(outline);

                // Meshのデフォルトを適用して、描画を最適化
                MeshRenderer outlineRenderer = outline.GetComponent<MeshRenderer>();
                // Each outline gets its own material copy, so editing one renderer's material does
                // not touch the others.
                outlineRenderer.material = new Material(meshRenderer.material);
                outlineRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
                outlineRenderer.receiveShadows = false;
                // Sorting one below the parent draws the outlines behind the main text; a parent
                // order of 5 gives outlines 4.
                outlineRenderer.sortingOrder = transform.GetComponent<MeshRenderer>().sortingOrder - 1;
                outlineRenderer.sortingLayerName = meshRenderer.sortingLayerName;
            }
        }

        /// <summary>
        /// 毎フレームのUpdate後に、アウトラインのパラメータと表示位置を更新
        /// </summary>
        private void LateUpdate()
        {
            // 表示位置を計算するために、自分の位置をスクリーン座標系に変換
            var thisScreenPos = Camera.main.WorldToScreenPoint(transform.position);
            // Outline alpha is the square of the text alpha, so 0.5 gives 0.25 and the outline
            // fades faster. This also overwrites any alpha passed to SetOutLineColor.
            outlineColor.a = textMesh.color.a * textMesh.color.a;   // アルファをかしける

            // The loop runs over every listed child, not a fixed eight, and GetOffset wraps extra
            // indices by modulo 8. The screen point keeps its depth in z and each offset has z 0,
            // so every outline stays at the text's distance from the camera.
            for (int i = 0; i < outlineList.Count; ++i)
            {
                // アウトラインのパラメータを更新
                outlineList[i].color = outlineColor;
                // Copied every frame, so edits to the main text show in the outlines without extra
                // calls.
                outlineList[i].text = textMesh.text;
                outlineList[i].alignment = textMesh.alignment;
                outlineList[i].anchor = textMesh.anchor;
                outlineList[i].characterSize = textMesh.characterSize;
                outlineList[i].font = textMesh.font;
                outlineList[i].fontSize = textMesh.fontSize;
                outlineList[i].fontStyle = textMesh.fontStyle;
                outlineList[i].richText = textMesh.richText;
                outlineList[i].tabSize = textMesh.tabSize;
                outlineList[i].lineSpacing = textMesh.lineSpacing;
                outlineList[i].offsetZ = textMesh.offsetZ;

                // アウトラインの設置方向
                Vector3 offset = GetOffset(i) * pixelSize;

                // オフセットを座標に加算して、ワールドに変換
                var adjOutlineScrPos = Camera.main.ScreenToWorldPoint(thisScreenPos + offset);

                // アウトラインの位置を決定
                outlineList[i].transform.position = adjOutlineScrPos;
            }
        }

        /// <summary>
        /// アウトラインの表示方向を決定する
        /// 今回は 上下左右と45度の8方向
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        Vector3 GetOffset(int index)
        {
            // 今回は8の剰余で切り替えるが、処理がわかりやすいように定数で分岐
            switch (index % NumOfOutLineObject)
            {
                case 0: return new Vector3(0f, 1f, 0f);
                // Diagonals use 0.75 on both axes, giving a length of about 1.06 × pixelSize,
                // close to the straight offsets of 1.
                case 1: return new Vector3(0.75f, 0.75f, 0f);
                case 2: return new Vector3(1f, 0f, 0f);
                case 3: return new Vector3(0.75f, -0.75f, 0f);
                case 4: return new Vector3(0f, -1f, 0f);
                case 5: return new Vector3(-0.75f, -0.75f, 0f);
                case 6: return new Vector3(-1f, 0f, 0f);
                case 7: return new Vector3(-0.75f, 0.75f, 0f);
            }

            // Reached only for a negative index, since C# modulo keeps the sign; the outline then
            // sits on the text.
            return Vector3.zero;
        }

        /// <summary>
        /// Only the RGB part lasts, because LateUpdate replaces the alpha every frame.
        /// </summary>
        public void SetOutLineColor(Color color) { this.outlineColor = color; }
    }
}
