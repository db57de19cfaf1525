using UnityEngine;

/// <summary>
/// Restore-purchases button of the settings, also clicked once at launch by GameManager.
/// </summary>
public class RestoreIAPButtonScript : MonoBehaviour
{
    public OpenIABManager iabManager;

    public void ButtonClicked()
    {
        iabManager.restorePurchases();
    }
}
