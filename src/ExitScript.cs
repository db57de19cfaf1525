/*
 * Handles the Escape or back key. It first closes whichever settings, skins or store panel is
 * open, and asks for a quit confirmation only when none is open. The key press only sets a flag.
 * The next Update acts on it, raising QuitButtonPressedEvent before opening the dialog, and
 * isQuitPopupShowing ignores further presses until the dialog answers.
 */
using UnityEngine;
using System;
using POA.POACockpit;
using POA.POAUtils;
using POA.POANative;


public class ExitScript : MonoBehaviour
{
	private bool showQuit = false;
	private static System.Collections.Generic.Dictionary<string, int> ado;
	public static event Action QuitButtonPressedEvent;

	bool isQuitPopupShowing = false;
	// Update is called once per frame
	void Update()
	{
		if (showQuit)
		{
			showQuit = false;
			if (QuitButtonPressedEvent != null)
			{
				QuitButtonPressedEvent();
			}
			ShowQuitDialog();
		}
		if (Input.GetKeyDown(KeyCode.Escape) && isQuitPopupShowing == false)
		{
			if (MonoSingleton<GameManager>.instance.SettingsUIHolder.isSettings)
			{
				MonoSingleton<GameManager>.instance.SetSettings();
			}

			else if (MonoSingleton<GameManager>.instance.SkinsUIHolder.isSkins)
			{
				MonoSingleton<GameManager>.instance.SetSkins();
			}

			else if (MonoSingleton<GameManager>.instance.StoreUIHolder.isStore)
			{
				MonoSingleton<GameManager>.instance.SetStore();
			}
			else
			{
				isQuitPopupShowing = true;
				showQuit = true;
			}

		}
	}
	void ShowQuitDialog()
	{
		Cockpit.WillLeaveForActions();
		SingletonGO<DialogManager>.Instance.Dialog("Exit", "Are you sure you want to exit?", "No", "Yes", onDialogClose);
	}

	/// <summary>
	/// Button id "1" quits the app; any other answer lets Escape be handled again.
	/// </summary>
	void onDialogClose(string clickedBtnId)
	{
		switch (clickedBtnId)
		{
			case "1":
				Application.Quit();
				break;
			default:
				isQuitPopupShowing = false;
				break;
		}
	}
}
