/*
 * Runs a scene change behind a snapshot of the current screen. A persistent singleton, built from
 * a prefab on the first LoadScene, renders the cameras into a sprite that covers the screen while
 * the next scene loads asynchronously. The change completes only after SetFadeOutFlag is called;
 * then a random pattern material fades the snapshot, the loading circle fades out, the callback
 * runs and the object destroys itself. A destroyed instance compares equal to null, so the next
 * LoadScene builds a fresh one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


/// <summary>
/// シーンを読み込むマネージャ
/// </summary>
public class SceneLoader : MonoBehaviour
{
    private const string LoaderPrefPath = "Prefabs/Common/SceneLoader";

    private const int PatternCount = 3;
    private const string ShaderPropartyFadeLevel = "_FadeLevel";
    private const float FadeTime = 0.7f;

    private Material fadeMaterial;

    private SpriteRenderer fadeSprite;

    private Texture2D captureTex;
    private RenderTexture renderTex;

    private LoadingCircle LoadCircle{
        get{
            if(loadCircle == null) { loadCircle = this.FindChildComponent<LoadingCircle>("LoadCircle"); }
            return loadCircle;
            }
        }
    private LoadingCircle loadCircle;

    public delegate void OnFinishSceneLoad();

    //コールバックを投げて終了する（シーンロードをしたときだけ呼ばれる）
    private OnFinishSceneLoad delegateOnFinish;

    private bool enabledFadeOut;

    private AppDefine.Scenes prevScene = (AppDefine.Scenes)Enum.Parse(typeof(AppDefine.Scenes), AppDefine.SceneNames[0]);
    private AppDefine.Scenes nextScene = (AppDefine.Scenes)Enum.Parse(typeof(AppDefine.Scenes), AppDefine.SceneNames[0]);

    public static SceneLoader Instance
    {
        get { return instance; }
    }
    private static SceneLoader instance;
    public static bool IsExist
    {
        get { return instance != null; }
    }
    public AppDefine.Scenes PrevScene { get { return prevScene; } }
    public AppDefine.Scenes NextScene { get { return nextScene; } }

    private const int LayerID_Default = 0;

    #region UNITY_METHOD
    /// <summary>
    /// シーンロード
    /// </summary>
    /// <param name="scene">読み込むシーン</param>
    /// <param name="isStopBGM">シーン遷移時にBGMを停止するか</param>
    public static void LoadScene(AppDefine.Scenes scene, bool isStopBGM = true)
    {
        //生成されていなければ作成する
        if (instance == null) {
            // DontDestroyOnLoad keeps the loader and its covering sprite alive across the scene
            // switch.
            instance = Instantiate(Resources.Load<SceneLoader>(LoaderPrefPath));
            DontDestroyOnLoad(instance.gameObject);
        }

        //レイヤーを元に戻す
        instance.SetSceneloaderLayerToDefault();

        instance.LoadNextScene(scene, isStopBGM);
    }

    /// <summary>
    /// シーンローダーのレイヤーをデフォルトに戻す
    /// </summary>
    private void SetSceneloaderLayerToDefault()
    {
        if (instance == null) { return; }
        instance.gameObject.layer = LayerID_Default;
        // Only direct children are visited, so deeper descendants keep their layers.
        foreach (Transform child in instance.gameObject.transform)
        {
            child.gameObject.layer = LayerID_Default;
        }

    }


    private void LoadNextScene(AppDefine.Scenes scene, bool isStopBGM)
    {
        fadeSprite = GetComponent<SpriteRenderer>();
        // Captured before the load starts, so the cover shows the old scene as it is now.
        fadeSprite.sprite = CaptureSprite();

        //どの指紋がランダムで起動
        int index = UnityEngine.Random.Range(1, PatternCount + 1);
        string path = "Materials/FadePattern/PatternFade" + string.Format("{0:00}", index);
        fadeMaterial = Material.Instantiate(Resources.Load<Material>(path));
        fadeSprite.material = fadeMaterial;

        LoadCircle.Show();

        //サウンドの停止
        if (isStopBGM) {
            SoundManager.StopBGM();
        }
        SoundManager.StopVoice();

        //シーン情報を記録
        prevScene = (AppDefine.Scenes)Enum.Parse(typeof(AppDefine.Scenes), SceneManager.GetActiveScene().name);
        nextScene = scene;

        //フェードを遅らせる場合に使う
        enabledFadeOut = false;

        StartCoroutine(LoadSceneRoutine(scene));
    }

    private IEnumerator LoadSceneRoutine(AppDefine.Scenes scene)
    {
        //シーンのロード開始
        AsyncOperation async = SceneManager.LoadSceneAsync(AppDefine.ToName(scene));
        // Both conditions must hold: the load is done and SetFadeOutFlag has been called; without
        // that call the cover stays up forever.
        while (!async.isDone || !enabledFadeOut)
        {
            //フェードインしていく
            fadeSprite.color = Color.Lerp(Color.white, Color.gray, async.progress);
            yield return null;
        }

        fadeSprite.color = Color.gray;
        // Yielding an IEnumerator runs FadeOutRoutine as a nested coroutine and resumes here when
        // it ends.
        yield return FadeOutRoutine();

        //読み込み終了通知
        if (delegateOnFinish != null)
            delegateOnFinish();

        Destroy(gameObject);
    }

    public static void SetFadeOutFlag(OnFinishSceneLoad callBack){
        // instance must exist, or this throws NullReferenceException.
        instance.ReadyFadeOut(callBack);
    }

    private void ReadyFadeOut(OnFinishSceneLoad callBack){
        // May be called before the load finishes; the loop then ends as soon as isDone is true.
        enabledFadeOut = true; 
        delegateOnFinish = callBack;
    }

    private IEnumerator FadeOutRoutine()
    {
        float startTime = Time.realtimeSinceStartup;
        while (true)
        {
            // Runs over 0.7 seconds of real time: at 0.35 seconds the level is 0.5, the circle
            // alpha is 0.5 and the tint is halfway back to white.
            float level = (Time.realtimeSinceStartup - startTime) / FadeTime;
            if (level >= 1) { level = 1; }

            LoadCircle.SetAlpha(1 - level);
            fadeSprite.color = Color.Lerp(Color.gray, Color.white, level);

            //フェードの強さをshaderに反映
            fadeMaterial.SetFloat(ShaderPropartyFadeLevel, level);

            //フェードが終わったら
            if (level >= 1) { break; }
            yield return null;
        }
        yield return null;
    }

    /// <summary>
    /// 現在のシーンを画像にキャプチャ
    /// </summary>
    /// <returns></returns>
    private Sprite CaptureSprite()
    {
        // The capture is a fixed 1920 by 1080, whatever the screen size.
        captureTex = new Texture2D(1920, 1080, TextureFormat.RGB24, false);
        // フレームバッファとのやり取りには RenderTexutre を使用する
        renderTex = new RenderTexture(captureTex.width, captureTex.height, 24);

        int cameraCount = Camera.allCamerasCount;
        // Cameras with an empty culling mask are skipped; the rest render into the same texture in
        // allCameras order.
        for (int CamIndex = 0; CamIndex < cameraCount; CamIndex++) {
            Camera cam = Camera.allCameras[CamIndex];
            if (cam.cullingMask == 0) {
                continue;
            }

            // The target texture and viewport are saved and restored afterwards, and the full rect
            // makes each render fill the texture.
            RenderTexture targetBackup = cam.targetTexture;
            cam.targetTexture = renderTex;
            Rect rectBakup = cam.rect;
            cam.rect = new Rect(0.0f, 0.0f, 1.0f, 1.0f);

            cam.Render();

            cam.rect = rectBakup;
            cam.targetTexture = targetBackup;
        }

        //書き込む RenderTexture のアクティブ化
        RenderTexture.active = renderTex;

        //アクティブとなっている RenderTexture からテクスチャへ画素を読み込む
        captureTex.ReadPixels(new Rect(0, 0, captureTex.width, captureTex.height), 0, 0);
        // Apply uploads the pixels that ReadPixels copied from the active renderTex, so the sprite
        // can show them.
        captureTex.Apply();

        return Sprite.Create(captureTex, new Rect(0, 0, captureTex.width, captureTex.height), new Vector2(0.5f, 0.5f));
    }

    private void OnDestroy()
    {
        // The textures, the captured sprite and the fade material are made per load, so they are
        // freed here along with the object.
        if (fadeSprite != null && fadeSprite.sprite != null)
        {
            Destroy(fadeSprite.sprite);
        }
        if (fadeMaterial != null)
        {
            Destroy(fadeMaterial);
        }
        if (renderTex != null)
        {
            Destroy(renderTex);
        }
        renderTex = null;
        if (captureTex != null)
        {
            Destroy(captureTex);
        }
        captureTex = null;
    }
    

    #endregion

}
