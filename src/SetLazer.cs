/*
 * Relays animation events from a child object to the Lazer on its parent. WaitAndLazer shuts the
 * laser, then schedules TurnOnLazer through GameManager.Sleep with 3.0 seconds for a quickLazer
 * and 2.0 otherwise. The scheduled call is skipped if the laser has meanwhile been destroyed or
 * reloaded.
 */
using UnityEngine;

public class SetLazer : MonoBehaviour
{
    Lazer parentLazer;
    AnimationEvent ae = new AnimationEvent();

    void Awake()
    {
        // The parent's Lazer is found once here, and every relay method uses it.
        parentLazer = transform.parent.GetComponent<Lazer>();
        ae.messageOptions = SendMessageOptions.DontRequireReceiver;
    }

    public void ActivateLazer()
    {
        parentLazer.ActivateLazer();
    }

    public void WaitAndLazer()
    {
        parentLazer.ShutLazer();
        if (parentLazer.quickLazer)
        {
            MonoSingleton<GameManager>.instance.Sleep(3.0f, () =>
            {
                // Skipped if the laser has been destroyed or reloaded during the wait.
                if(parentLazer == null || parentLazer.reloaded == true){
                    return;
                }
                parentLazer.TurnOnLazer(); 
            });
        }
        else
        {
            MonoSingleton<GameManager>.instance.Sleep(2.0f, () =>
            {
                if (parentLazer == null || parentLazer.reloaded == true){
                    return;
                }
                parentLazer.TurnOnLazer(); 
            });
        }
        return;

    }

    public void DisableCollider()
    {
        parentLazer.TurnOffCollider();
    }

    public void ActivateCollider()
    {
        parentLazer.TurnOnCollider();
    }

}
