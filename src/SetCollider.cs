/*
 * Target for animation events that switches the parent's Collider2D. SetParentCollider(0) disables
 * it and any other value enables it. The collider is looked up once in Awake.
 */
using UnityEngine;

public class SetCollider : MonoBehaviour
{

    Collider2D someCollider;
    AnimationEvent ae = new AnimationEvent();


    void Awake()
    {
        ae.messageOptions = SendMessageOptions.DontRequireReceiver;
        someCollider = transform.parent.GetComponent<Collider2D>();

     }


    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void SetParentCollider(int value)
    {
        if (value == 0)
        {
            someCollider.enabled = false;
        }
        else
        {
            someCollider.enabled = true;

        }


    }

   
}
