/*
 * Sets isOn without notifying listeners by swapping in an empty onValueChanged during the
 * assignment and restoring the original event object afterwards.
 */
using UnityEngine.UI;

/// <summary>
/// UnityEngine.UI.Toggleを拡張するstaticクラス
/// </summary>
public static class ToggleExtentions
{
  /// <summary>
  /// OnValueChangedイベントを発火させずにisOnステートを変更します。
  /// </summary>
  public static void SetIsOnWithOutCallback(this Toggle self, bool isOn)
  {
    Toggle.ToggleEvent onValueChangedBackup = self.onValueChanged;
    self.onValueChanged = new Toggle.ToggleEvent();
    self.isOn = isOn;
    self.onValueChanged = onValueChangedBackup;
  }
}
