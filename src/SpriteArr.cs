/*
 * Holds a public sprite array for other components to read.
 */
using UnityEngine;

public class SpriteArr : MonoBehaviour
{
	public Sprite[] preloadedSpriteArr;
}
