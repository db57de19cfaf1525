/*
 * Turns the first touch on screen into player movement and game-flow actions. Update handles new
 * touches on the end and continue screens, then CasualControls tracks one finger: moves set a
 * clamped target and feed tilt, thrust, fuel and drift calls, a release hands over the last swipe
 * direction, and holding still stops thrust. LateUpdate applies the target through MoveTomLerp,
 * while FixedUpdate runs the opening upward thrust. InitTouchRegion sizes the bounds and swipe
 * strength, and swipes stay off until StartSwipes.
 */
using UnityEngine;

public class TouchRegion : MonoBehaviour {

	private Vector3 screenSpace; // Camera Width & Height
	private Vector3 lastposition;
	private Vector3 HtcOneM8Size = new Vector3(720, 1572); // screenSpace baseline: HTC One M8
	private float swipeScreenParameter;
	private float SwipeMomentum;

	public GameObject player;
	private float colliderY;
	private float colliderX;

	Vector2 lastNormalizedVec = new Vector2();
	float magnitude;
	float prevMagnitude;
	
	Vector3 targetPos;
	bool isMoving = false;

	public void InitTouchRegion()
	{
		// The world point of the top-right screen corner; with a centered camera its x and y are
		// half the visible width and height, which the clamps below use as plus and minus limits.
		screenSpace = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height));

		// Scales swipe strength by visible area against a fixed baseline; a view of 360 by 786
		// gives 282960 / 1131840 = 0.25, so SwipeMomentum is 0.475.
		swipeScreenParameter = screenSpace.x * screenSpace.y / (HtcOneM8Size.x * HtcOneM8Size.y);
		SwipeMomentum = 1.9f * swipeScreenParameter;

		// Half the player sprite's size, scaled by this object's own scale, keeps the player
		// inside the side and top edges.
		colliderY = player.GetComponent<SpriteRenderer>().sprite.bounds.extents.y * transform.localScale.y;
		colliderX = player.GetComponent<SpriteRenderer>().sprite.bounds.extents.x * transform.localScale.x;

		StopSwipes();
	}

	private int fingerID = -1;
	private bool isSwipeEnabled = true;
	public void StopSwipes()
	{
		isSwipeEnabled = false;
	}
	public void StartSwipes()
	{
		isSwipeEnabled = true;

		// Adopts a finger already down so the first move delta is measured from where it is now.
		if(Input.touchCount != 0)
		{
			Touch touch = Input.GetTouch(0);
			fingerID = touch.fingerId;
			lastposition = Camera.main.ScreenToWorldPoint(touch.position);
		}
	}

	public void ResetSwipe()
	{
		// -1 means no finger is tracked, so Moved and Stationary events are ignored until a new
		// touch begins.
		fingerID = -1;
		transform.position = new Vector3(0,500);
		lastposition = new Vector3(0,500);
	}

	void Update()
	{
		for(int i = 0; i < Input.touchCount; i++)
		{
			if(Input.touchCount > 0)
			{
				if(Input.GetTouch(i).phase == TouchPhase.Began)
				{
					if(GameManager.instance.currGameState == GameManager.GameStates.GameEnded)
					{
						GameManager.instance.PopContinue();
						return;
					}
					

					if(GameManager.instance.currGameState == GameManager.GameStates.Continue)
					{
						if(GameManager.instance.inBuyProcess)
						{
							return;
						}

						Vector3 v = Camera.main.ScreenToWorldPoint(Input.GetTouch(i).position);
						Vector2 pos = new Vector2(v.x,v.y);

						// On the continue screen, a new touch outside world y -300 to 100 ends the
						// game.
						if(pos.y > 100 || pos.y < -300)
						{
							GameManager.instance.GameOver();
							return;
						}
					}
				}
			}
		}

		CasualControls();
	}


	private void CasualControls()
	{
		// While the opening thrust runs, touches are ignored and FixedUpdate moves the player
		// instead.
		if(GameManager.instance.tomController.canThrustUp)
			return;

		if(Input.touchCount == 0)
			return;

		Touch touch = Input.GetTouch(0);

		if(touch.phase == TouchPhase.Began)
		{
			fingerID = touch.fingerId;
			lastposition = Camera.main.ScreenToWorldPoint(touch.position);

			if(GameManager.instance.currGameState == GameManager.GameStates.WaitingForStart)
			{
				GameManager.instance.handTutorial.DisableHandTutorial();
				GameManager.instance.currGameState = GameManager.GameStates.Game;
				StartSwipes();
			}

			// The touch that starts play only records the finger; movement begins with its later
			// frames.
			if(GameManager.instance.currGameState == GameManager.GameStates.Game)
			{
				isMoving = false;
				return;
			}
		}

		if(touch.phase == TouchPhase.Canceled || touch.phase == TouchPhase.Ended)
		{
			if(!isSwipeEnabled)
				return;

			if(GameManager.instance.currGameState != GameManager.GameStates.Game)
				return;

			isMoving = false;
			GameManager.instance.tomController.ThrustDone();
			// On release the player keeps moving along the last swipe vector, which points
			// opposite the finger's motion.
			GameManager.instance.tomController.SetTomBodyVelocity(lastNormalizedVec);
			GameManager.instance.tomController.AddTorque(lastNormalizedVec.x);

			// reset the info for multi touch fingers
			fingerID = -1;
		}

		if(touch.phase == TouchPhase.Moved && fingerID == touch.fingerId)
		{
			if(!isSwipeEnabled)
				return;

			if(GameManager.instance.currGameState != GameManager.GameStates.Game)
				return;

			isMoving = true;

			float x = player.transform.position.x;
			float y = player.transform.position.y;

			Vector3 v = Camera.main.ScreenToWorldPoint(touch.position);
			
			// Example: from last (0,0) to v (3,4), magnitude is 5 and direction (0.6, 0.8), always
			// non-negative; the sign checks below turn normalizedX and Y into 3 and 4, following
			// the finger, while tomDirX and Y are -3 and -4.
			float normalizedX = Mathf.Abs(lastposition.x - v.x);
			float normalizedY = Mathf.Abs(lastposition.y - v.y);

			float tomDirX = (lastposition.x - v.x);
			float tomDirY = (lastposition.y - v.y);

			magnitude = new Vector2(normalizedX, normalizedY).magnitude;
			Vector2 direction = new Vector2(normalizedX, normalizedY).normalized;
			
			if(lastposition.x >= v.x)
				normalizedX *= -1;
			if(lastposition.y >= v.y)
				normalizedY *= -1;
			
			// X is kept a collider half-width inside both sides, y only below the top by
			// colliderY, with no margin at the bottom.
			targetPos = new Vector3(Mathf.Clamp(x + normalizedX*SwipeMomentum, 
				                                -1 * screenSpace.x + colliderX,  screenSpace.x - colliderX),
			                        Mathf.Clamp (y + normalizedY*SwipeMomentum, 
				                                -1*screenSpace.y,  screenSpace.y - colliderY));

			GameManager.instance.tomController.TiltTom(magnitude, tomDirX, direction);
			GameManager.instance.tomController.UseThrusters(direction, tomDirX, magnitude );

			GameManager.instance.tomController.ConsumeFuel(magnitude);

			lastNormalizedVec = new Vector2(tomDirX, tomDirY).normalized;

	
			GameManager.instance.tomController.DriftTom(magnitude, prevMagnitude, lastNormalizedVec);
			// Kept so the next frame's DriftTom can compare against this frame's swipe speed.
			prevMagnitude = magnitude;


		}

		if(touch.phase == TouchPhase.Stationary && fingerID == touch.fingerId)
		{
			if(!isSwipeEnabled)
				return;

			if(GameManager.instance.currGameState != GameManager.GameStates.Game)
				return;

			isMoving = false;
			// stop thruster
			GameManager.instance.tomController.ThrustDone();
			GameManager.instance.tomController.TiltTom(0, 0, Vector2.zero);
		}

		// Every frame that reaches here rebases on the current touch, so each move delta covers
		// one frame.
		lastposition = Camera.main.ScreenToWorldPoint(touch.position);
	}

	void LateUpdate()
	{
		// Runs after Update so it uses the target set by this frame's swipe.
		TouchMoveTom();
	}

	void FixedUpdate()
	{
		if(GameManager.instance.tomController.canThrustUp)
		{
			GameManager.instance.tomController.ThrustUpForInit();
		}
	}

	// Player Movements
	private void TouchMoveTom()
	{
		if(!isMoving)
			return;

		if(!isSwipeEnabled)
			return;

		if(GameManager.instance.currGameState != GameManager.GameStates.Game)
			return;

		GameManager.instance.tomController.MoveTomLerp(targetPos);
	}
}
