/*
 * Freezes game time and shows a native Android dialog offering hearts; Buy hands off to the store
 * UI, while Cancel restores time, ends the game and clears the buy-in-progress flag.
 */
using UnityEngine;

public static class BuyDiaglog
{
	
	public static bool Buy()
	{
		Time.timeScale = 0f;
		bool completed = false;
		// Sets the OutFromAppForActions preference to 1 before the dialog opens.
		SecurePlayerPrefs.SetInt("OutFromAppForActions" , 1, "SECURE_PREFS_PASSWORD");
		var dialog = AndroidDialog.Create("Not Enough Hearts!", "You need more hearts to continue.\n Buy 10 hearts for just $1.99?", "Buy", "Cancel");
		dialog.OnComplete += (AndroidDialogResult result) =>
		{
			switch(result)
			{
			case AndroidDialogResult.YES:
				GameManager.instance.StoreUIHolder.Buy10Hearts ();
				completed = true;
				break;
			case AndroidDialogResult.NO:
				Time.timeScale = 1f;
				GameManager.instance.GameOver();
				GameManager.instance.inBuyProcess = false;
				completed = false;
				break;
			}
		};
		return completed;
	}
}
