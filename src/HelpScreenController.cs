/*
 * Handles input for a help overlay. Escape, or a release on its CloseButton, resumes whichever
 * GameController or MenuController is in the scene and destroys the overlay. Input comes from the
 * first touch on mobile platforms or the left mouse button elsewhere, and a ray from the main
 * camera hits Button-tagged objects, with a click sound on each press.
 */
using UnityEngine;

public class HelpScreenController : MonoBehaviour
{
    public AudioClip m_buttonAudioClip;
	// Use this for initialization
	void Start () 
    {
	}
	
	// Update is called once per frame
	void Update () 
    {
        // Escape closes the overlay at once. Each controller is found by tag and resumed only if
        // present, so this works in a scene with either one.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            GameObject gameControllerObject = GameObject.FindGameObjectWithTag("GameController");
            if (gameControllerObject)
            {
                gameControllerObject.GetComponent<GameController>().ContinueFromPausedState();
            }

            GameObject menuControllerObject = GameObject.FindGameObjectWithTag("MenuController");
            if (menuControllerObject)
            {
                menuControllerObject.GetComponent<MenuController>().ContinueFromPausedState();
            }

            // The return skips touch handling for the frame in which the overlay is destroyed.
            Object.DestroyObject(gameObject);
            return;
        }

		HandleTouchActions();
	}

	void HandleTouchActions()
	{
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.WP8Player)
		{
			if (Input.touchCount > 0)
			{
				if (Input.GetTouch(0).phase == TouchPhase.Began)
				{
					TouchDownAt(Input.GetTouch(0).position);
				}
			}
			
			if (Input.touchCount > 0)
			{
				if (Input.GetTouch(0).phase == TouchPhase.Ended)
				{
					TouchUpAt(Input.GetTouch(0).position);
				}
			}
			if (Input.touchCount > 0)
			{
				if (Input.GetTouch(0).phase == TouchPhase.Canceled)
				{
					TouchCanceled(Input.GetTouch(0).position);
				}
			}
		}
		else
		{
			if (Input.GetMouseButtonDown(0))
			{
				TouchDownAt(Input.mousePosition);
			}
			
			if (Input.GetMouseButtonUp(0))
			{
				TouchUpAt(Input.mousePosition);
			}
		}
	}

	/// <summary>
	/// Requires a ButtonState on any Button-tagged hit, since its result is used unchecked. Every
	/// pressed button plays the click sound.
	/// </summary>
	void TouchDownAt(Vector3 position)
	{
		Ray ray = Camera.main.ScreenPointToRay(position);
		RaycastHit hit;
		if (Physics.Raycast(ray, out hit, 1000))
		{
			if (hit.transform.tag == "Button")
			{
				ButtonState btnState = hit.transform.GetComponent<ButtonState>();
				btnState.TouchDown();
                if (SoundManager.IsSoundEnabled())
					AudioSource.PlayClipAtPoint(m_buttonAudioClip, new Vector3(0, 0, Camera.main.transform.position.z));
			}
		}
	}
	
	void TouchUpAt(Vector3 position)
	{
		Ray ray = Camera.main.ScreenPointToRay(position);
		RaycastHit hit;
		if (Physics.Raycast(ray, out hit, 1000))
		{
			if (hit.transform.tag == "Button")
			{
				ButtonState btnState = hit.transform.GetComponent<ButtonState>();
				// Only a release on a button whose m_bPressed is set can close the overlay.
				if (btnState.m_bPressed)
				{
					if (hit.transform.name == "CloseButton")
					{
                        GameObject gameControllerObject = GameObject.FindGameObjectWithTag("GameController");
                        if (gameControllerObject)
                        {
                            gameControllerObject.GetComponent<GameController>().ContinueFromPausedState();
                        }

                        GameObject menuControllerObject = GameObject.FindGameObjectWithTag("MenuController");
                        if (menuControllerObject)
                        {
                            menuControllerObject.GetComponent<MenuController>().ContinueFromPausedState();
                        }

                        // Destroys the overlay 0.1 s later, and the return skips the
                        // button-release loop below.
                        Object.DestroyObject(gameObject, 0.1f);
						return;
					}
				}
			}
		}
		
		// Releases every Button-tagged object in the scene, including buttons outside this
		// overlay.
		GameObject[] buttons = GameObject.FindGameObjectsWithTag("Button");
		for (int i = 0; i < buttons.Length; i++)
		{
			ButtonState btnState = buttons[i].GetComponent<ButtonState>();
			if (btnState != null)
				btnState.TouchUp();
		}
	}
	
	void TouchCanceled(Vector3 position)
	{
		GameObject[] buttons = GameObject.FindGameObjectsWithTag("Button");
		for (int i = 0; i < buttons.Length; i++)
		{
			ButtonState btnState = buttons[i].GetComponent<ButtonState>();
			if (btnState != null)
				btnState.TouchUp();
		}
	}
}
