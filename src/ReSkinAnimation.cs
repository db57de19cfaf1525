/*
 * Reskins Tom's animated sprite hierarchy. Awake maps skin indices 0 to 19 to a resource name and
 * a skin colour. LoadTomSprites loads every sprite under Skins/Skin_ plus that name. From then on
 * LateUpdate, which runs after the animation, replaces each child renderer's sprite with the
 * loaded sprite of the same name every frame.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ReSkinAnimation : MonoBehaviour
{
    Sprite[] subSprites;
    /// <summary>
    /// The value is the folder suffix; for example, index 5 gives Skins/Skin_Lazer.
    /// </summary>
    Dictionary<int, string> tomSpritesDic;
    Dictionary<int, Color32> tomColorDic;

    void Awake()
    {
        tomSpritesDic = new Dictionary<int, string>();

        tomSpritesDic.Add(0, "Tom");
        tomSpritesDic.Add(1, "Pimp");
        tomSpritesDic.Add(2, "Cartman");
        tomSpritesDic.Add(3, "Disco");
        tomSpritesDic.Add(4, "Alice");
        tomSpritesDic.Add(5, "Lazer");
        tomSpritesDic.Add(6, "Captain");
        tomSpritesDic.Add(7, "Fred");
        tomSpritesDic.Add(8, "Superman");
        tomSpritesDic.Add(9, "Iron");
        tomSpritesDic.Add(10, "Leia");
        tomSpritesDic.Add(11, "Ash");
        tomSpritesDic.Add(12, "Hulk");
        tomSpritesDic.Add(13, "Winnie");
        tomSpritesDic.Add(14, "Yoda");
        tomSpritesDic.Add(15, "PP8");
        tomSpritesDic.Add(16, "Buzz");
        tomSpritesDic.Add(17, "Thor");
        tomSpritesDic.Add(18, "Donald");
        tomSpritesDic.Add(19, "Nyan");


        tomColorDic = new Dictionary<int, Color32>();

        tomColorDic.Add(0, GameParameters.TOM_SKIN_COLOR);
        tomColorDic.Add(1, GameParameters.PIMP_SKIN_COLOR);
        tomColorDic.Add(2, GameParameters.CARTMAN_SKIN_COLOR);
        tomColorDic.Add(3, GameParameters.DISCO_SKIN_COLOR);
        tomColorDic.Add(4, GameParameters.ALICE_SKIN_COLOR);
        tomColorDic.Add(5, GameParameters.MAJOR_SKIN_COLOR);
        tomColorDic.Add(6, GameParameters.CAPTAIN_SKIN_COLOR);
        tomColorDic.Add(7, GameParameters.FRED_SKIN_COLOR);
        tomColorDic.Add(8, GameParameters.SUPERMAN_SKIN_COLOR);
        tomColorDic.Add(9, GameParameters.IRON_SKIN_COLOR);
        tomColorDic.Add(10, GameParameters.LEIA_SKIN_COLOR);
        tomColorDic.Add(11, GameParameters.ASH_SKIN_COLOR);
        tomColorDic.Add(12, GameParameters.HULK_SKIN_COLOR);
        tomColorDic.Add(13, GameParameters.WINNIE_SKIN_COLOR);
        tomColorDic.Add(14, GameParameters.YODA_SKIN_COLOR);
        tomColorDic.Add(15, GameParameters.PP8_SKIN_COLOR);
        tomColorDic.Add(16, GameParameters.BUZZ_SKIN_COLOR);
        tomColorDic.Add(17, GameParameters.THOR_SKIN_COLOR);
        tomColorDic.Add(18, GameParameters.DONALD_SKIN_COLOR);
        tomColorDic.Add(19, GameParameters.NYAN_SKIN_COLOR);
    }

    public void LoadTomSprites(int tomIndex)
    {
        // An index outside 0 to 19 throws KeyNotFoundException; for example, index 2 loads
        // everything under Resources path Skins/Skin_Cartman.
        subSprites = Resources.LoadAll<Sprite>("Skins/Skin_" + tomSpritesDic[tomIndex]);
    }

    public Color32 GetSkinColor(int tomIndex)
    {
        // Throws for indices outside 0 to 19, as LoadTomSprites does.
        return tomColorDic[tomIndex];
    }

    void LateUpdate()
    {
        // Until LoadTomSprites has run, the sprites stay as the animation sets them.
        if (subSprites != null)
        {
            // Children are collected again each frame, so renderers added later are reskinned too.
            SpriteRenderer[] animatedSprites = GetComponentsInChildren<SpriteRenderer>();

            foreach (var sprite in animatedSprites)
            {
                // A child with no sprite has nothing to swap.
                if (sprite.sprite == null)
                {
                    continue;
                }
                var spriteName = sprite.sprite.name;

                // Matching is by exact sprite name, and a sprite with no match in the skin keeps
                // its current image. A swapped sprite keeps the same name, so it still matches on
                // later frames.
                Sprite newSprite = Array.Find(subSprites, item => item.name == spriteName);

                if (newSprite)
                {
                    sprite.sprite = newSprite;
                }
            }
        }
    }

    // Skin indices, in the order of the dictionaries above.
    public enum TomSkins
    {
        TomSuit, PimpSuit, CartmanSuit, DiscoSuit, AliceSuit, LazerSuit, CaptainSuit, FredSuit, SupermanSuit, IronSuit,
        LeiaSuit, AshSuit, HulkSuit, WinnieSuit, YodaSuit, PP8Suit, BuzzSuit, ThorSuit, DonaldSuit, NyanSuit
    }
}
