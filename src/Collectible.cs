/*
 * Handles a pickup. On touching a Player-tagged collider it deactivates, plays the coin sound and
 * adds gold: 2 when the saved CurrentSuit parameter is 18, otherwise 1. A Magnet-tagged collider
 * makes the body dynamic, and FixedUpdate then pulls it toward the player's controller. OnEnable
 * resets the state on each activation, and EmptyReload freezes the pickup and disables its
 * collider.
 */
using UnityEngine;

public class Collectible : MonoBehaviour {

	public enum CollectibleTypes {Token, Heart, Fuel};

    public CollectibleTypes currColType = CollectibleTypes.Token;

    private SpriteRenderer colRenderer;

    private bool canCollect = false;

    private bool isMagnet = false;

    private Rigidbody2D colBody;

    private Collider2D colCollider;

    private const string COLLECTIBLE_TWEEN = "CollectibleTween";

	// Use this for initialization
	void Awake () {
        colRenderer = GetComponent<SpriteRenderer>();
        colBody = GetComponent<Rigidbody2D>();
        colCollider = GetComponent<Collider2D>();
	}

    void OnEnable()
    {
        // Each activation clears the flags and re-enables the collider that EmptyReload may have
        // turned off.
        EmptyInit();
    }

    public void EmptyInit()
    {
        canCollect = false;
        isMagnet = false;
        currColType = CollectibleTypes.Token;
        // The integer range yields a whole-degree angle from 0 to 359.
        transform.rotation = Quaternion.Euler(new Vector3(0, 0, Random.Range(0, 360)));
        colCollider.enabled = true;
    }

    public void EmptyReload()
    {
        iTween.Stop(gameObject);
        canCollect = false;
        isMagnet = false;
        colBody.isKinematic = true;
        colCollider.enabled = false;
    }

    void OnTriggerEnter2D(Collider2D coll)
    {
        // canCollect becomes true after the first pickup, so later contacts award no more gold and
        // no longer trigger the magnet.
        if (coll.transform.tag == "Player" && !canCollect)
        {
            DisableCollectible();
            canCollect = true;
            SoundManager.Instance.PlaySound(SoundManager.Instance.coinSE, 0.2f);
            if (SavedParameters.GetParameter("CurrentSuit") == 18)
            {
                MonoSingleton<GameManager>.instance.AddGold(2);
            }
            else
            {
                MonoSingleton<GameManager>.instance.AddGold(1);
            }           
        }
        if (coll.transform.tag == "Magnet" && !canCollect)
        {
            // The body must be non-kinematic for the velocity set in FixedUpdate to move it.
            colBody.isKinematic = false;
            isMagnet = true;
        }
    }

    void FixedUpdate()
    {
        if (isMagnet && MonoSingleton<GameManager>.instance.currGameState == GameManager.GameStates.Game)
        {
            // The direction is normalized, so the speed is a random 4000 to 4999 per step whatever
            // the distance. The pull runs only during Game.
            colBody.velocity = ((MonoSingleton<GameManager>.instance.tomController.transform.position - transform.position).normalized * Random.Range(4000, 5000));
        }
    }

    void DisableCollectible()
    {
        // Tweens are stopped before deactivating so none keep driving the hidden object.
        iTween.Stop(this.gameObject);
        gameObject.SetActive(false);
    }
    
}
