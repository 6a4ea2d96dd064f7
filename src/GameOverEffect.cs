/*
 * Game-over cut-in that picks a caption sprite from the result, sizes the caption image to that
 * sprite, then runs the base animator with the callback. The caption Image is looked up from the
 * child named imgCaption on first use and cached.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GameoverEffect : CutInEffect
{
    private Image imgCaption = null;
    private Image ImageCaption
    {
        get
        {
            if (this.imgCaption == null)
            {
                this.imgCaption = this.FindChildComponent<Image>("imgCaption");
            }
            return this.imgCaption;
        }
    }

    public void StartAnimator(GameDef.Result res, Action _callBack)
    {
        string path = "";
        switch (res)
        {
            case GameDef.Result.TimeUp:     path = "Image/GamePlay/GraphicText/txt_timeup";     break;
            case GameDef.Result.NoMorePick: path = "Image/GamePlay/GraphicText/txt_nomorepick"; break;
            // Any other result is only logged as an error, and the sprite load below still runs.
            default:
                Debug.LogError("Result:" + res.ToString());
                break;
        }

        this.ImageCaption.sprite = Resources.Load<Sprite>(path);
        this.ImageCaption.SetNativeSize();

        this.StartAnimator(_callBack);
    }
}
