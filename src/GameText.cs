/*
 * Keeps the current language's text table, loaded from a JSON TextAsset in Resources, and returns
 * strings by key. The single static instance loads the language with value 0 when it is created.
 * Setting Language to a different value reloads the table.
 */
using UnityEngine;
using System;
using LitJson;
using ZalneLia.Foundation;

public class GameText {
	static GameText refInstance = new GameText ();

	JsonData jsonGameTexts;
	Res.Language language;
	public static GameText Instance { get { return refInstance; } }

	public Res.Language Language
	{
        get { return language; }
        set {
            if (language != value) {
                LoadString(value);
            }
        }
    }
    
    private GameText()
	{
		LoadString(language);
	}

    private void LoadString(Res.Language lang)
    {
        var textAsset = Resources.Load<TextAsset>(lang.ToLangFile());
        if( textAsset != null)
        {
            jsonGameTexts = JsonMapper.ToObject(textAsset.text);
            Resources.UnloadAsset(textAsset);

            // The language changes only after the file has loaded; if the resource is missing, the
            // old table and language stay.
            language = lang;
        }
    }

    // 言語ファイルの文字を返す.
    public static string GetStr(string key)
    {
        string ret = null;
        try
        {
            // Any exception from the lookup or the cast, such as a missing key, a non-string value
            // or no loaded table, is logged and gives "".
            ret = (string)Instance.jsonGameTexts [key];
        }
        catch (System.Exception e)
        {
            Debug.Log(e.ToString());
        }

        if (ret == null) return "";

        // Two-character \n sequences in the text become real line breaks.
        ret = ret.Replace("\\n", "\n");

        return ret;
    }

    // システム表記の文字を返す.
    public static string GetStr(Res.Str index)
    {
        return GetStr(index.ToString());
    }

}
