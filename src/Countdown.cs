/*
 * Resumes play by having the game manager's pause UI disable pause.
 */
using UnityEngine;
using UnityEngine.UI;

public class Countdown : MonoBehaviour {
  #region Public Functions
  public void ContinueGame() {
    MonoSingleton<GameManager>.instance.PauseUIHolder.DisablePause();
  }
  #endregion
}
