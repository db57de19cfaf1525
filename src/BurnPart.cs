/*
 * Animates one fragment through three phases. DoDaThing darkens the sprite to gray (30,30,30) over
 * 0.15 s and starts vertical drift in FixedUpdate. BreakThePart stops the drift, throws the part
 * with a random impulse and fades it out. ResetBurnPart restores the local pose captured in Awake,
 * resets the color to white and deactivates the object for reuse.
 */
using UnityEngine;

public class BurnPart : MonoBehaviour {

    private Rigidbody2D burnPartRigidbody;

    private SpriteRenderer burnPartSpriteRenderer;

    private Vector3 partScale;

    private Vector3 partPos;

    private Quaternion partRot;

    public bool canFall = false;

    private float fallSpeed;

    void Awake()
    {
        burnPartRigidbody = GetComponent<Rigidbody2D>();
        burnPartSpriteRenderer = GetComponent<SpriteRenderer>();
        // The pose is captured once, so every reset returns the part to the same local scale,
        // position and rotation.
        partScale = transform.localScale;
        partPos = transform.localPosition;
        partRot = transform.localRotation;
        fallSpeed = 0;
    }

    public void DoDaThing()
    {
        canFall = true;
        Color32 customColor = new Color32(30,30,30,255);
        // iTween passes each interpolated Color to ColorPart.
        iTween.ValueTo(gameObject, iTween.Hash("from", burnPartSpriteRenderer.color, "to", (Color)customColor, "onupdate", "ColorPart", "time", .15f, "easeType", iTween.EaseType.linear));        
    }

    public void BreakThePart()
    {
        canFall = false;
        // Integer arguments give an x between -200 and 199, and y falls between -3000 and -3500,
        // so the push is mostly downward.
        burnPartRigidbody.AddForce(new Vector2(Random.Range(-200, 200), Random.Range(-3000f, -3500f)), ForceMode2D.Impulse);
        iTween.ValueTo(gameObject, iTween.Hash("from", 1, "to", 0, "onupdate", "FadePart", "time", .15f, "easeType", iTween.EaseType.linear));   
    }

    void FadePart(float value)
    {
        burnPartSpriteRenderer.color = new Color(burnPartSpriteRenderer.color.r, burnPartSpriteRenderer.color.g, burnPartSpriteRenderer.color.b, value);
    }

    void ColorPart(Color color)
    {
        burnPartSpriteRenderer.color = color;
    }

    void UpdateFallSpeed(float speed)
    {
        fallSpeed = speed;                
    }

    public void ResetBurnPart()
    {
        // Tweens are stopped first so a running fade or color tween cannot overwrite the restored
        // white color.
        iTween.Stop(gameObject);
        transform.localScale = partScale;
        transform.localPosition = partPos;
        transform.localRotation = partRot;
        burnPartSpriteRenderer.color = new Color32(255,255,255,255);
        fallSpeed = 0;
        gameObject.SetActive(false);
    }

    void FixedUpdate()
    {        
        if(canFall)
        {
            // Whenever fallSpeed is below gameSpeed it is set to 0.01. For example, gameSpeed 1
            // with fallSpeed 0 becomes 0.01.
            if (fallSpeed < MonoSingleton<GameManager>.instance.gameSpeed)
            {
                fallSpeed = 0.01f;
            }
            Vector3 newPosition = new Vector3(transform.position.x, transform.position.y + fallSpeed, transform.position.z);
            // Velocity is displacement divided by the physics step, so the body moves fallSpeed
            // per step. For example, 0.01/0.02 gives 0.5 units per second.
            burnPartRigidbody.velocity = (newPosition - transform.position) / Time.fixedDeltaTime;                        
        }        
    }
}
