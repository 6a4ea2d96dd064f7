/// <summary>
/// サウンドの定義
/// </summary>
public static class SoundDef
{
    /// <summary>
    /// サウンドの種類（ZLSoundPlayer のトラック番号）
    /// </summary>
    public enum SoundType
    {
        SE = 0,
        BGM = 1,
        VOICE = 2,
    }
}
