/*
 * Holds sprite arrays, animator controllers and single sprites set in the editor, reachable as a
 * singleton. No logic runs here, so other code reads these fields directly.
 */
using UnityEngine;

public class SpriteManager : MonoSingleton<SpriteManager> {
  #region Public Variables
  public Sprite[] smallStaticAstroidSpriteArr;
  public Sprite[] wideStaticAstroidSpriteArr;
  public Sprite[] wideMovingAstroidSpriteArr;
  public Sprite[] smallMovingAstroidSpriteArr;

  public RuntimeAnimatorController heartAnimator;
  public RuntimeAnimatorController fuelAnimator;

  public Sprite slowmoSprite;
  public Sprite bottleSprite;
  public Sprite magnetSprite;

  public Sprite[] collectibleSprites;

  public Sprite lastLineLazer;
  public Sprite lastLightLazer;
  public Sprite firstLineLazer;
  public Sprite firstLightLazer;
  #endregion
}
