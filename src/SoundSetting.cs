/*
 * Drives the sound settings screen, where two horizontal bars set background music and
 * sound-effect volume from 0 to 1 by dragging. Start finds the bars, applies the saved volumes and
 * adds label sprites. Update reads pointer input and raycasts at the point each frame, moving the
 * selected bar while the pointer stays on it. Each volume change writes the save data, scales the
 * bar's ui_bar child and sets the GameSound volume. Releasing over the back button triggers an
 * autosave.
 */
using UnityEngine;

public class SoundSetting : MonoBehaviour {

	public Sprite UISelection;

	private GameObject m_SoundBGMValue;
	private GameObject m_SoundEFXValue;
	private GameObject m_btnBack;
	
	private Collider2D m_collider2D;
	private Sprite m_oldWindowSprite;

	// Use this for initialization
	void Start () 
	{
		// These must be assigned before the soundBGMValue and soundEFXValue calls below, which
		// scale children of these objects.
		m_SoundBGMValue = GameObject.Find ("Sound/SoundBGMValue").gameObject;
		m_SoundEFXValue = GameObject.Find ("Sound/SoundEFXValue").gameObject;
		m_btnBack = GameObject.Find ("Sound/btn_back").gameObject;

		soundBGMValue (GameSave.Manager ().data.soundBGM);
		soundEFXValue (GameSave.Manager ().data.soundEFX);

		// Captured before any touch replaces it with UISelection, so that a release can restore
		// it; both windows are restored to this one sprite.
		m_oldWindowSprite = m_SoundBGMValue.transform.FindChild ("ui_window").GetComponent<SpriteRenderer> ().sprite;
		
		createTextUI ("bgm_up", m_SoundBGMValue.transform.FindChild ("ui_window").transform, Vector3.zero);
		createTextUI ("sfx_up", m_SoundEFXValue.transform.FindChild ("ui_window").transform, Vector3.zero);
	}
	
	// Update is called once per frame
	void Update () 
	{
		InputUIData data = InputUI.GetData();
		
		RaycastHit2D hit = Physics2D.Raycast(new Vector2(data.point.x,data.point.y), Vector2.zero);

		if (data.touched) 
		{
			// A press selects the slider under it and highlights its window. m_collider2D
			// remembers which slider was pressed, so a drag that starts elsewhere changes nothing.
			if(hit.collider == m_SoundBGMValue.collider2D)
			{
				m_collider2D = m_SoundBGMValue.collider2D;
				m_SoundBGMValue.transform.FindChild("ui_window").GetComponent<SpriteRenderer>().sprite = UISelection;
			}
			
			if(hit.collider == m_SoundEFXValue.collider2D)
			{
				m_collider2D = m_SoundEFXValue.collider2D;
				m_SoundEFXValue.transform.FindChild("ui_window").GetComponent<SpriteRenderer>().sprite = UISelection;
			}
		}
		
		if (data.moved) 
		{
			if(hit.collider == m_SoundBGMValue.collider2D && m_collider2D == m_SoundBGMValue.collider2D)
			{
				// The value is the pointer's x offset from the bar's position divided by 1.98,
				// then clamped. An offset of 0.99 gives 0.5, and any point left of the bar gives
				// 0. Updates stop while the pointer is off the pressed slider.
				soundBGMValue (soundValueSet((data.point.x - m_SoundBGMValue.transform.FindChild("ui_bar").position.x) / 1.98f));
			}
			
			if (hit.collider == m_SoundEFXValue.collider2D && m_collider2D == m_SoundEFXValue.collider2D) 
			{
				soundEFXValue (soundValueSet((data.point.x - m_SoundEFXValue.transform.FindChild ("ui_bar").position.x) / 1.98f));
			}
		}
		
		if (data.ended)
		{
			// A release clears the selection and restores both windows, whichever one was
			// highlighted.
			m_collider2D = null;
			m_SoundBGMValue.transform.FindChild("ui_window").GetComponent<SpriteRenderer>().sprite = m_oldWindowSprite;
			m_SoundEFXValue.transform.FindChild("ui_window").GetComponent<SpriteRenderer>().sprite = m_oldWindowSprite;
			if(hit.collider == m_btnBack.collider2D)
			{
				GameSave.Manager().autoSave(true);
			}
		}
	}
	
	/// <summary>
	/// Clamps to the range 0 to 1; values inside the range pass through unchanged.
	/// </summary>
	private float soundValueSet(float _value)
	{
		if (_value > 1.0f) 
		{
			_value = 1.0f;
		}
		else if(_value < 0.0f)
		{
			_value = 0.0f;
		}
		
		return _value;
	}
	
	private void soundEFXValue(float _value)
	{
		GameSave.Manager().data.soundEFX = _value;
		m_SoundEFXValue.transform.FindChild("ui_bar").localScale = new Vector3(_value, 1f, 1f);
		GameSound.SetVolumeSFX (_value);
	}
	
	private void soundBGMValue(float _value)
	{
		GameSave.Manager().data.soundBGM = _value;
		m_SoundBGMValue.transform.FindChild("ui_bar").localScale = new Vector3(_value, 1f, 1f);
		GameSound.SetVolumeBGM (_value);
	}

	private void createTextUI(string _textSpriteName, Transform _parent, Vector3 _positon)
	{
		GameObject textPoint = new GameObject("Text");
		textPoint.transform.parent = _parent;
		textPoint.transform.localPosition = _positon;
		textPoint.transform.localScale = Vector3.one;
		// The label is drawn on the GameInterface sorting layer, parented to the window at local
		// scale one.
		textPoint.AddComponent("SpriteRenderer");
		textPoint.GetComponent<SpriteRenderer>().sortingLayerName = "GameInterface";
		textPoint.GetComponent<SpriteRenderer>().sprite = TextUI.GetInstance().getTextSpriteByName(_textSpriteName);
	}

}
