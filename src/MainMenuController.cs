/*
 * Holds the main menu objects. SetFBLayout shows either the logged-in layout or the login button,
 * never both.
 */
using UnityEngine;

public class MainMenuController : MonoBehaviour {
	public GameObject loadingGameObject;
	public GameObject loggedInLayout;
	public GameObject loginButton;

	public void SetFBLayout(bool isLoggedIn)
	{
		loggedInLayout.SetActive(isLoggedIn);
		loginButton.SetActive(!isLoggedIn);
	}
}
