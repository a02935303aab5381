/*
 * Runs a sprite touch button: each frame it raycasts the touch point, brightens the button and
 * swaps its text sprite while pressed, and acts when the touch ends over it. Acting means loading
 * goToScene, or, when no scene is set and iap is on, starting a purchase with a three-second block
 * against repeats. Other code can lock, disable or restore the button through the public methods.
 */
using UnityEngine;
using System.Collections;

public class ButtonUI : MonoBehaviour
{
	public string soundName = "Active";
	/// <summary>
	/// The string "null", not a null reference, means "no scene"; the check on release compares
	/// against it.
	/// </summary>
	public string goToScene = "null";
	public bool LockButton	 = true;
	public bool UpdateButton = false;
	public Sprite btnUnlockSprite;
	public string textBtnName;
	public bool UseSpriteAlpha = false;

	GameObject m_textButton;
	private bool m_checkTouch;
	private bool m_disableButton;

	void Start()
	{
		// A button marked restoreIap hides itself as soon as it starts.
		if(restoreIap)
		{
			this.gameObject.SetActive(false);
		}
		// Set color default
		GetComponent<SpriteRenderer>().color = new Color(0.9f, 0.9f, 0.9f, 1.0f);
		if( textBtnName != "null" )
		{
			// Create Text on button
			m_textButton = new GameObject("btnText");
			m_textButton.transform.parent = transform;
			m_textButton.transform.localPosition = new Vector3(0.0f, 0.1f, -0.1f);
			m_textButton.transform.localScale = Vector3.one;
			m_textButton.AddComponent("SpriteRenderer");
			m_textButton.GetComponent<SpriteRenderer>().sortingLayerName = GetComponent<SpriteRenderer>().sortingLayerName;
			// Text sprites are looked up by textBtnName plus "_up" or "_down", so both sprites
			// must exist for each name.
			m_textButton.GetComponent<SpriteRenderer>().sprite = TextUI.GetInstance().getTextSpriteByName(textBtnName + "_up");
			
			// Lock Setting Unlock sprite
			if( !UpdateButton )
			{
				if( !LockButton )
				{
					GetComponent<SpriteRenderer>().sprite = btnUnlockSprite;
				}
				else
				{
					m_textButton.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0.5f);
				}
			}
		}
		
		m_disableButton = false;
	}
	
	void Update()
	{
		InputUIData touchData	= InputUI.GetData();
		// A zero direction makes the raycast return the collider lying under the touch point.
		RaycastHit2D hitObject 	= Physics2D.Raycast(new Vector2(touchData.point.x, touchData.point.y), Vector2.zero);
		// A locked or disabled button ignores touches entirely.
		if( !LockButton && !m_disableButton )
		{
			if( touchData.touched )
			{
				if(hitObject.collider == collider2D)
				{
					if(UseSpriteAlpha)
					{
						GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0.75f);
					}
					else
					{
						GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
					}
					m_checkTouch = true;
					if(m_textButton)
					{
						m_textButton.GetComponent<SpriteRenderer>().sprite = TextUI.GetInstance().getTextSpriteByName(textBtnName + "_down");
					}
				}
			}
			// A release over another spot resets the look but does nothing, so sliding off the
			// button cancels the press.
			if ( touchData.ended && m_checkTouch )
			{
				m_checkTouch = false;
				GetComponent<SpriteRenderer>().color = new Color(0.9f, 0.9f, 0.9f, 1.0f);
				if(m_textButton)
				{
					m_textButton.GetComponent<SpriteRenderer>().sprite = TextUI.GetInstance().getTextSpriteByName(textBtnName + "_up");
				}
				if(hitObject.collider == collider2D)
				{
					if(goToScene != "null")
					{
						Application.LoadLevel(goToScene);
						GameSound.StartSFX(soundName, false);
					}
					else
					{
						// ignore stays true for timeout seconds after a purchase starts, so taps
						// during that time are dropped.
						if(iap & !ignore)
						{
							Debug.Log("Purchase game");
							StartCoroutine(ButtonTimeout());
							IAPManager.UnlockGame(); 
						}
					}
				}
			}
		}
	}

	[SerializeField]
	private bool iap;
	[SerializeField]
	private bool restoreIap;
	private bool ignore;
	private int timeout = 3; //seconds

	IEnumerator ButtonTimeout()
	{
		ignore = true;
		// timeout is in seconds: with 3, purchase taps are ignored for three seconds.
		yield return new WaitForSeconds(timeout);
		ignore = false;
	}

	/*** Public Function ***/

	public void disableButton()
	{
		// Also clears a pending press, so a touch that ends after disabling cannot trigger the
		// button.
		m_disableButton = true;
		m_checkTouch = false;
		GetComponent<SpriteRenderer>().color = new Color(0.9f, 0.9f, 0.9f, 1.0f);
		if(m_textButton)
		{
			m_textButton.GetComponent<SpriteRenderer>().sprite = TextUI.GetInstance().getTextSpriteByName(textBtnName + "_up");
		}
	}

	public void enableButton()
	{
		m_disableButton = false;
	}
	
	/// <summary>
	/// Brings the text back to full opacity, which setLockButton and Start do not do when a button
	/// is unlocked.
	/// </summary>
	public void defaultButton()
	{
		m_disableButton = false;
		if(m_textButton)
		{
			m_textButton.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
		}
	}
	
	/// <summary>
	/// Unlocking only swaps the button sprite, and locking only dims the text to half alpha.
	/// </summary>
	public void setLockButton( bool _lock )
	{
		LockButton = _lock;
		if( !LockButton )
		{
			GetComponent<SpriteRenderer>().sprite = btnUnlockSprite;
		}
		else if(m_textButton)
		{
			m_textButton.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0.5f);
		}
	}
}
