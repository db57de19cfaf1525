using UnityEngine;

/// <summary>
/// Popup shown to old users in place of the menu until they activate the new version.
/// </summary>
public class V2Popup : MonoBehaviour
{
    public void ShowPopup()
    {
        SetPopup(true);
    }

    public void DisablePopup()
    {
        SetPopup(false);
    }

    void SetPopup(bool set)
    {
        foreach (Transform child in transform)
        {
            child.gameObject.SetActive(set);
        }
    }

    /// <summary>
    /// The popup's button: saves the activation, so the popup is not shown again, and brings
    /// the menu and the counters that the popup stood in for.
    /// </summary>
    public void ActivateV2()
    {
        SavedParameters.SetBool(SavedParameters.V2_ACTIVATED, true);
        SavedParameters.SaveParameters();
        DisablePopup();
        GameManager.instance.MenuUIHolder.ActivateMenu(true);
        GameManager.instance.GoldUIHolder.ActivateGold();
    }
}
