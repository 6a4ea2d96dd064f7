/*
 * Describes the persisted settings and fills them with defaults on construction: version 0 and a
 * ConfigData whose constructor calls SetDefault.
 */
using System;

[Serializable]
public class SaveData
{

    //保存データバージョン
    public int saveVersion;

    //設定情報
    public ConfigData sysConfData;

    /// <summary>
    /// 初期値を設定
    /// </summary>
    public SaveData()
    {
        saveVersion = 0;

        sysConfData = new ConfigData();
    }


    /// <summary>
    /// 設定用
    /// </summary>
    [Serializable]
    public class ConfigData
    {
        //bgm音量
        public float volumeBGM;
        //se音量
        public float volumeSE;
        //Voice音量
        public float volumeVoice;
        //言語
        public Res.Language language;
        //フルスクリーン
        public bool isFullScreen;
        //解像度
        public AppDefine.ScreenResolution resolution = AppDefine.ScreenResolution.HD;


        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ConfigData()
        {
            // SetDefault can also be called later to restore the defaults in place.
            SetDefault();
        }

        /// <summary>
        /// 初期値設定
        /// </summary>
        public void SetDefault()
        {
            // Defaults are half volume on all three channels, English, windowed and HD; the
            // resolution field initializer gives HD as well.
            volumeBGM = 0.5f;
            volumeSE = 0.5f;
            volumeVoice = 0.5f;
            language = Res.Language.English;
            isFullScreen = false;
            //解像度
            resolution = AppDefine.ScreenResolution.HD;
        }
    }
}
