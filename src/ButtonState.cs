/*
 * Swaps the shared material's texture to show a button's pressed or toggled look. A plain button
 * shows m_texture2 between TouchDown and TouchUp and m_texture1 otherwise. A toggle button's
 * touches only set m_bPressed; its texture changes solely through SetState, where state 1 shows
 * m_texture1 and any other value shows m_texture2. Because sharedMaterial is written, every object
 * using that material changes too.
 */
using UnityEngine;

public class ButtonState : MonoBehaviour
{
	public  bool 			m_bPressed;
	public  int 			m_state = 1;
	public Texture2D 		m_texture1;
	public Texture2D 		m_texture2;
	public bool 			m_isToggle;
	
	void Awake()
	{
		// set initial texture
		if (m_texture1)
		{
			this.gameObject.GetComponent<Renderer>().sharedMaterial.mainTexture = m_texture1;
		}
	}
	
	
	public void	TouchDown() 
	{
		m_bPressed = true;
		
		//change texture
		if ((!m_isToggle) && (m_texture2))
		{
			this.gameObject.GetComponent<Renderer>().sharedMaterial.mainTexture = m_texture2;
		}
	}
	
	public void TouchUp()
	{	
		if (!m_isToggle)
		{
			if (m_texture1)
			{
				this.gameObject.GetComponent<Renderer>().sharedMaterial.mainTexture = m_texture1;
			}
		}
		else if (m_isToggle && m_bPressed)
		{
		}
	    	
		m_bPressed = false;
	}
	
	public void SetState(int state)
	{
		if (m_isToggle)
		{
			m_state = state;
			
			if (m_state == 1)
			{
				gameObject.GetComponent<Renderer>().sharedMaterial.mainTexture = m_texture1;
			}
			else
			{
				gameObject.GetComponent<Renderer>().sharedMaterial.mainTexture = m_texture2;
			}
		}
	}

}
