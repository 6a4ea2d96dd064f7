/*
 * Builds the game's shared manager objects from prefab references and applies saved settings to
 * them. Initialize clones the save data, sound, screen and input prefabs under this object, loads
 * the save data, then sets the language, three volume channels and the screen resolution from its
 * config.
 */
using UnityEngine;
using ZalneLia.Foundation;

public class GlobalBox : ZLSingletonBehaviour<GlobalBox>
{
    GameText gameText;

    [SerializeField] private AppData appData;
    [SerializeField] private SoundManager soundManager;
    [SerializeField] private ScreenManager screenManager;
    [SerializeField] private InputManager inputManager;

    public void Initialize()
    {
        // セーブデータ
        GameObject obj = Instantiate(appData.gameObject);
        obj.transform.SetParentAndZero(this.transform);
        // Copying the prefab name drops the "(Clone)" suffix Unity adds to instantiated objects.
        obj.name = appData.name;
        // The field is switched to the clone's component, so Load and the config read below act on
        // the clone, not on the prefab.
        appData = obj.GetComponent<AppData>();
        appData.Load();

        // サウンド管理
        obj = Instantiate(soundManager.gameObject);
        obj.transform.SetParentAndZero(this.transform);
        obj.name = soundManager.name;

        // スクリーン管理
        obj = Instantiate(screenManager.gameObject);
        obj.transform.SetParentAndZero(this.transform);
        obj.name = screenManager.name;

        // キー入力管理
        obj = Instantiate(inputManager.gameObject);
        obj.transform.SetParentAndZero(this.transform);
        obj.name = inputManager.name;

        // セーブデータから設定を反映
        SaveData.ConfigData config = appData.saveData.sysConfData;
        // This has to come after appData.Load so the settings are taken from the loaded save.
        gameText = GameText.Instance;
        gameText.Language = config.language;

        // サウンドを設定
        ZalneLia.Foundation.Audio.ZLSoundPlayer.SetVolume((int)SoundDef.SoundType.BGM, config.volumeBGM);
        ZalneLia.Foundation.Audio.ZLSoundPlayer.SetVolume((int)SoundDef.SoundType.SE, config.volumeSE);
        ZalneLia.Foundation.Audio.ZLSoundPlayer.SetVolume((int)SoundDef.SoundType.VOICE, config.volumeVoice);

        // 画面設定
        ScreenManager.SetScreenResolution(config.resolution, config.isFullScreen);
    }
}
