/*
 * Returns every sprite of an atlas as a new list: it sizes an array to spriteCount, lets
 * GetSprites fill it, then copies it into the list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.U2D;

public static class SpriteAtlasExtension
{
    /// <summary>
    /// SpiriteAtlas内のSpiriteを全部取得します
    /// </summary>
    /// <param name="spriteAtlas"></param>
    /// <returns></returns>
    public static List<Sprite> GetAllSprite(this SpriteAtlas spriteAtlas)
    {
        Sprite[] sprites = new Sprite[spriteAtlas.spriteCount];
        spriteAtlas.GetSprites(sprites);
        List<Sprite> list = new List<Sprite>();
        list.AddRange(sprites);
        return list;
    }
}
