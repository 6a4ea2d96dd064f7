/*
 * Stage buttons grouped under the radio controller base with no added behaviour.
 */
using ZalneLia.Extension.UIComponent;

public class StageSelectButtonGroup : ZLUIRadioController
{

}
