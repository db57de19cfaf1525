/*
 * Colours a four-vertex background mesh as a two-colour gradient, with vertices 0 and 2 taking a
 * start colour and vertices 1 and 3 the end colour. SetBGColor tweens the four colours into the
 * colors array, and Update copies that array to the mesh while canSetColor holds. During low fuel
 * Update blinks between the normal and low-fuel colours, then tweens back to the last start
 * colour.
 */
using UnityEngine;

public class GradientMaker : MonoBehaviour {

	private Color32 NORMAL_BG_START = new Color32(44,44,56,255);
	private Color32 NORMAL_BG_END = new Color32(24,23,23,255);
	const string BG_TWEEN = "BGTween";

	/// <summary>
	/// Alpha 102 of 255 makes the low-fuel colours partly transparent.
	/// </summary>
	private Color32 LOWFUEL_BG_START = new Color32(124,18,48,102);
	private Color32 LOWFUEL_BG_END = new Color32(58,26,44,102);

	private Color32 currStartColor;

	private Mesh mesh;
	private float lowFuel_BG_Timer;
	private bool isRed;
	private bool isLowBG;
	void Awake () {
		mesh = GetComponent<MeshFilter>().mesh;
		colors = new Color[mesh.vertices.Length];
		lowColors = new Color[mesh.vertices.Length];
		lowColors[0] = LOWFUEL_BG_START;
		lowColors[1] = LOWFUEL_BG_END;
		lowColors[2] = LOWFUEL_BG_START;
		lowColors[3] = LOWFUEL_BG_END;
		lowFuel_BG_Timer = 0.2f;
		isRed = false;
		isLowBG = false;

		currStartColor = NORMAL_BG_START;
		InstantSetBGColor();

	}

	public void Init(bool inGameInit = false) {
		lowFuel_BG_Timer = 0.2f;
		isRed = false;
		isLowBG = false;
		if(inGameInit) {
			SetBGColor(currStartColor);
		} else {
			SetBGColor(NORMAL_BG_START);
		}
	}
	public void SetBGColor(Color32 startColor) {
		// Stopping every BG_TWEEN first keeps older tweens from writing into colors; only the
		// fourth tween clears canSetColor on completion.
		iTween.StopByName(BG_TWEEN);
		canSetColor = true;
		iTween.ValueTo(gameObject,iTween.Hash("from",colors[0],"to",(Color)startColor,"onupdate","UpdateBGColor1","name",BG_TWEEN));
		iTween.ValueTo(gameObject,iTween.Hash("from",colors[1],"to",(Color)NORMAL_BG_END,"onupdate","UpdateBGColor2","name",BG_TWEEN));
		iTween.ValueTo(gameObject,iTween.Hash("from",colors[2],"to",(Color)startColor,"onupdate","UpdateBGColor3","name",BG_TWEEN));
		iTween.ValueTo(gameObject,iTween.Hash("from",colors[3],"to",(Color)NORMAL_BG_END,"onupdate","UpdateBGColor4","name",BG_TWEEN,"oncomplete","DisableSetColor"));
		currStartColor = startColor;
	}
	private void InstantSetBGColor() { 
		colors[0] = currStartColor;
		colors[1] = NORMAL_BG_END;
		colors[2] = currStartColor;
		colors[3] = NORMAL_BG_END;

		mesh.colors = colors;
	}
	private void SetLowBG() { 
		// Clearing canSetColor stops Update from overwriting the flash with a tween still writing
		// into colors.
		canSetColor = false;
		mesh.colors = lowColors;
	}
	private void DisableSetColor() {
		canSetColor = false;
	}
	private void UpdateBGColor1(Color color1) { 
		colors[0] = color1;
	}
	private void UpdateBGColor2(Color color2) { 
		colors[1] = color2;
	}
	private void UpdateBGColor3(Color color3) { 
		colors[2] = color3;
	}
	private void UpdateBGColor4(Color color4) { 
		colors[3] = color4;
	}
	private Color[] colors;
	private Color[] lowColors;
	private bool canSetColor;

	public void DrainFuelChangeBG() {
		if(!MonoSingleton<FuelManager>.instance.isLow) {
			SetLowBG();
			// Flashes the low-fuel colours for 0.15 seconds; skipped when fuel is already low,
			// because Update then blinks anyway.
			MonoSingleton<GameManager>.instance.Sleep(0.15f,()=>InstantSetBGColor(),null);
		}
	}

	void Update () {
		if(canSetColor)
			mesh.colors = colors;

		if(MonoSingleton<FuelManager>.instance.isLow) {
			if(!isLowBG) {
				isLowBG = true;
			}
			lowFuel_BG_Timer -=Time.deltaTime;
			// Alternates every 0.2 seconds, so a full red-and-normal cycle lasts 0.4 seconds.
			if(lowFuel_BG_Timer <=0) {
				if(isRed) {
					isRed = false;
					InstantSetBGColor();
				} else {
					isRed = true;
					SetLowBG();
				}
				lowFuel_BG_Timer = 0.2f;
			}
		} else if(isLowBG){
			isLowBG = false;
			Init (true);
		}
	}
}
