/*
 * Colors a background star sprite and scrolls it vertically every frame at a speed scaled by the
 * game manager's gameSpeed. When the star drops below the negative screen height, it hands its
 * transform to the background manager to be repositioned and then picks a new color. The color
 * depends on the game state, on whether this is a mini star, and on the cube manager's current
 * color level.
 */
using UnityEngine;

public class BackgroundStar : MonoBehaviour {

    private SpriteRenderer bgStarRenderer;

    public bool miniStar = false;

	// Use this for initialization
	void Awake () {
        // The renderer has to be cached before SetStarColor runs, because that method writes
        // through it.
        bgStarRenderer = GetComponent<SpriteRenderer>();
        SetStarColor();
	}
	
	public void SetStarColor()
    {
        // Outside the Game state every star gets color index 6. In Game, mini stars also keep 6,
        // while other stars follow the color level, with level 0 mapped to index 1.
        if (MonoSingleton<GameManager>.instance.currGameState == GameManager.GameStates.Game)
        {
            if (miniStar)
            {
                bgStarRenderer.color = Utilities.ChooseColor(6);
            }
            else if (MonoSingleton<CubeManager>.instance.currColorLevel == 0)
            {
                bgStarRenderer.color = Utilities.ChooseColor(1);
            }
            else
            {
                bgStarRenderer.color = Utilities.ChooseColor(MonoSingleton<CubeManager>.instance.currColorLevel);
            }
        }
        else
        {
            bgStarRenderer.color = Utilities.ChooseColor(6);
        }

    }

    void SetAnimation()
    {
        if (miniStar)
        {
            // iTween calls UpdateStarAlpha by name on each step, so alpha ping-pongs between 1 and
            // 0.3. A random delay of up to 1.5 s keeps stars from pulsing together.
            iTween.ValueTo(this.gameObject, iTween.Hash("delay", Random.Range(0f, 1.5f), "from", 1, "to", 0.3f, "time", 0.3f, "onupdate", "UpdateStarAlpha", "loopType", iTween.LoopType.pingPong));
        }
        else
        {
            iTween.ValueTo(this.gameObject, iTween.Hash("delay", Random.Range(0f, 1.5f), "from", 1, "to", 0.3f, "time", 2.0f, "onupdate", "UpdateStarAlpha", "loopType", iTween.LoopType.pingPong));
        }
    }

    void UpdateStarAlpha(float value)
    {
        // Only alpha changes, so the hue chosen by SetStarColor is kept.
        bgStarRenderer.color = new Color(bgStarRenderer.color.r, bgStarRenderer.color.g, bgStarRenderer.color.b, value);
    }
	

	// Update is called once per frame
	void Update () {
        if (MonoSingleton<GameManager>.instance.currGameState == GameManager.GameStates.Game)
        {
            // In Game the speed is gameSpeed times 25 per second, and 15 otherwise. For example,
            // gameSpeed 2 at 60 fps gives 2*25/60 ≈ 0.83 units per frame.
            transform.position = new Vector3(transform.position.x, transform.position.y + MonoSingleton<GameManager>.instance.gameSpeed * 25.0f * Time.deltaTime, transform.position.z);
        }
        else
        {
            transform.position = new Vector3(transform.position.x, transform.position.y + MonoSingleton<GameManager>.instance.gameSpeed * 15.0f * Time.deltaTime, transform.position.z);
        }

        if(transform.position.y < -MonoSingleton<GameManager>.instance.screenSize.y)
        {
            MonoSingleton<BackgroundManager>.instance.RepositionStar(transform);
            // Recoloring after the reposition lets a recycled star take on the current color
            // level.
            SetStarColor();
        }

	}
}
