using UnityEngine;

/// <summary>
/// Recycles the background stars, which are children of this object in the scene.
/// </summary>
public class BackgroundManager : MonoSingleton<BackgroundManager>
{
    /// <summary>
    /// Moves a star that left the bottom of the screen back to the top, at a random x.
    /// </summary>
    public void RepositionStar(Transform star)
    {
        Vector3 screenSize = MonoSingleton<GameManager>.instance.screenSize;
        star.position = new Vector3(Random.Range(-screenSize.x, screenSize.x), screenSize.y, star.position.z);
    }
}
