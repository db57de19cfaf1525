/*
 * Shows fuel as the width of a UI bar, measured against the full width read in Awake. Awake caches
 * the bar, frame, icon and audio source, and InitFuelManager refills the bar and clears the
 * low-fuel alert. DrainFuel lowers the width each frame, while AddRemoveFuel tweens it toward a
 * new target. Both paths go through SetFuel, which clamps the width, recolours the bar by
 * threshold and toggles the low-fuel sound. When the width reaches zero, SetFuel ends the run
 * through a timed chain of game states.
 */
using UnityEngine;
using UnityEngine.UI;

public class FuelManager : MonoSingleton<FuelManager>
{

    /// <summary>
    /// This is the tween's name. AddRemoveFuel stops the running tween by this name before starting
    /// a new one.
    /// </summary>
    private const string UPDATE_SET_FUEL_TWEEN = "UpdateSetFuelTween";

    /// <summary>
    /// Target width in pixels of the latest AddRemoveFuel tween. It can fall below zero or above
    /// full; SetFuel clamps it.
    /// </summary>
    private float lastTargetAmount = 0f;

    public RectTransform powerBlock;
    public Image powerFrame;
    public Image icon;
    public float powerBlockLength;
    public Color32 previousColor;
    public bool isLow;
    private AudioSource lowFuelAudioSource;

    void Awake()
    {
        powerFrame = GetComponent<Image>();
        powerBlock = GameObject.Find("Power_Block").GetComponent<RectTransform>();
        icon = transform.FindChild("Fuel_Icon").GetComponent<Image>();
        // Read once here, and every later threshold and fraction is relative to it, so the bar
        // must be at full width when Awake runs.
        powerBlockLength = powerBlock.rect.width;
        lowFuelAudioSource = GetComponent<AudioSource>();
    }

    public void InitFuelManager()
    {
        // Refills to full width directly, without going through SetFuel, so this works in any game
        // state.
        powerBlock.sizeDelta = new Vector2(powerBlockLength, powerBlock.rect.height);
        powerBlock.GetComponent<Image>().color = GameParameters.COLOR_GREEN;
        powerFrame.color = GameParameters.COLOR_GREEN;

        //for low fuel sfx
        isLow = false;
        lowFuelAudioSource.Stop();
        MonoSingleton<GameManager>.instance.tomController.TriggerTomLowFuel(false);
    }


    public void ActivateFuel()
    {
        powerFrame.enabled = true;
        powerBlock.GetComponent<Image>().enabled = true;
    }
    public void DisableFuel()
    {
        powerFrame.enabled = false;
        powerBlock.GetComponent<Image>().enabled = false;
    }

    /// <summary>
    /// Only acts if the alert is raised, so repeated calls don't stop the audio or notify
    /// tomController again.
    /// </summary>
    public void CheckLowFuel()
    {
        if(isLow)
        {
            isLow = false;
            lowFuelAudioSource.Stop();
            MonoSingleton<GameManager>.instance.tomController.TriggerTomLowFuel(false);
        }
    }

    /// <summary>
    /// barThreshold is pixels per second; 50 at a deltaTime of 0.02 removes 1 pixel per frame.
    /// Returning at zero width keeps SetFuel's empty branch from firing again every frame.
    /// </summary>
    public void DrainFuel(int barThreshold)
    {
        if (powerBlock.rect.width == 0)
            return;

        float fuel = powerBlock.rect.width;
        fuel -= barThreshold * Time.deltaTime;
        SetFuel(fuel);
    }

    public void AddRemoveFuel(float addAmount, bool deduct = false)
    {
        float fuel = 0;
        float amount = 0f;

        // addAmount is a fraction of the full bar, so 0.25 on a 400-wide bar gives 100 pixels.
        amount = powerBlockLength * addAmount;
        
        
        if (deduct)
        {
            fuel = powerBlock.rect.width - amount;
            FindObjectOfType<GradientMaker>().DrainFuelChangeBG();
        }
        else
        {
            fuel = powerBlock.rect.width + amount;
        }
        lastTargetAmount = fuel;
        // Stopping the previous tween keeps two tweens from writing competing widths. The new
        // tween starts from the current width, so the bar keeps moving smoothly.
        iTween.StopByName(UPDATE_SET_FUEL_TWEEN);
        iTween.ValueTo(gameObject, iTween.Hash(
            "from", powerBlock.rect.width,
            "to", lastTargetAmount,
            "time", 0.3f,
            "onupdate", "UpdateSetFuel",
            "name", UPDATE_SET_FUEL_TWEEN
            ));
    }

    /// <summary>
    /// iTween finds this callback by the name given in "onupdate", so renaming it silently stops
    /// tweened fuel changes.
    /// </summary>
    private void UpdateSetFuel(float value)
    {
        SetFuel(value);
    }

    public void SetFuel(float setRectWidth)
    {
        // Outside the Game state nothing changes. Once the empty branch sets Limbo, later calls
        // return here, so the end sequence starts only once.
        if (MonoSingleton<GameManager>.instance.currGameState != GameManager.GameStates.Game)
            return;

        if (setRectWidth >= powerBlockLength)
        {
            powerBlock.sizeDelta = new Vector2(powerBlockLength, powerBlock.rect.height);

            if(MonoSingleton<GameManager>.instance.tomController.noFuel)
                MonoSingleton<GameManager>.instance.tomController.noFuel = false;
        }
        else if(setRectWidth > 0 && setRectWidth < powerBlockLength)
        {
            powerBlock.sizeDelta = new Vector2(setRectWidth, powerBlock.rect.height);

            if (MonoSingleton<GameManager>.instance.tomController.noFuel)
                MonoSingleton<GameManager>.instance.tomController.noFuel = false;
        }
        else if(setRectWidth <= 0)
        {
            // Empty fuel sets noFuel, shuts down thrusters, powerups and their particles, and
            // fades out before leaving the Game state.
            powerBlock.sizeDelta = new Vector2(0, powerBlock.rect.height);
            MonoSingleton<GameManager>.instance.tomController.noFuel = true;
            MonoSingleton<GameManager>.instance.tomController.StopThrustersAudio();
            MonoSingleton<GameManager>.instance.tomController.DisableThursters();
            MonoSingleton<GameManager>.instance.tomController.DisablePowerups();
            MonoSingleton<GameManager>.instance.tomController.tomPowerupParticleSystem.DisablePowerupParticle();

            MonoSingleton<GameManager>.instance.tomController.FadeToBlack();
            MonoSingleton<GameManager>.instance.currGameState = GameManager.GameStates.Limbo;
            // The three delayed steps run at 0.2, 0.22 and 0.6. Each one checks for the state left
            // by the step before, so any state change in between cancels the remaining steps.
            MonoSingleton<GameManager>.instance.Sleep(0.2f, () =>
            {
                if (MonoSingleton<GameManager>.instance.currGameState == GameManager.GameStates.Limbo)
                {
                    Time.timeScale = 0.2f;
                }
                
            });
            MonoSingleton<GameManager>.instance.Sleep(0.22f, () =>
            {
                if (MonoSingleton<GameManager>.instance.currGameState == GameManager.GameStates.Limbo)
                {
                    MonoSingleton<GameManager>.instance.currGameState = GameManager.GameStates.GameEnded;
                }
                
            });
            MonoSingleton<GameManager>.instance.Sleep(0.6f, () =>
            {
                if (MonoSingleton<GameManager>.instance.currGameState == GameManager.GameStates.GameEnded)
                {
                    MonoSingleton<GameManager>.instance.PopContinue();
                }
                
            });
        }

        // The bands are green above 61%, yellow from 15% to 61%, and red below 15%; on a 400-wide
        // bar the cutoffs are 244 and 60. A width exactly at a cutoff, or zero, matches no branch,
        // so colour and alert stay as they were.
        if (powerBlock.rect.width > powerBlockLength * 0.61f)
        {
            powerBlock.GetComponent<Image>().color = GameParameters.COLOR_GREEN;
            powerFrame.color = GameParameters.COLOR_GREEN;

            //for low fuel sfx
            if (isLow)
            {
                isLow = false;
                lowFuelAudioSource.Stop();
                MonoSingleton<GameManager>.instance.tomController.TriggerTomLowFuel(false);
                MonoSingleton<CubeManager>.instance.RearrangeCollectibles();
            }
        }
        else if (powerBlock.rect.width < powerBlockLength * 0.61f)
        {
            if (powerBlock.rect.width > powerBlockLength * 0.15f)
            {
                powerBlock.GetComponent<Image>().color = GameParameters.COLOR_YELLOW;
                powerFrame.color = GameParameters.COLOR_YELLOW;

                //for low fuel sfx
                if(isLow)
                {
                    isLow = false;
                    lowFuelAudioSource.Stop();
                    MonoSingleton<GameManager>.instance.tomController.TriggerTomLowFuel(false);
                    MonoSingleton<CubeManager>.instance.RearrangeCollectibles();    
                }
            }
            else if (powerBlock.rect.width < powerBlockLength * 0.15f)
            {
                if (powerBlock.rect.width > 0)
                {
                    powerBlock.GetComponent<Image>().color = GameParameters.COLOR_RED;
                    powerFrame.color = GameParameters.COLOR_RED;

                    //for low fuel sfx
                    if (!isLow)
                    {
                        isLow = true;
                        lowFuelAudioSource.Play();
                        MonoSingleton<GameManager>.instance.tomController.TriggerTomLowFuel(true);
                        MonoSingleton<CubeManager>.instance.RearrangeCollectibles();
                    }
                }
            }
        }
    }
}
