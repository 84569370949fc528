/*
 * A preview item that holds a color index and a symbol index and shows the matching sprites. An
 * index of -1 means none, and anything below -1 asks for a random pick.
 */
using UnityEngine;

public class GhostItem : MonoBehaviour {
	[SerializeField]private SpriteRenderer m_back;
	[SerializeField]private SpriteRenderer m_symbol;
	
	#pragma warning disable
	[HideInInspector]
	[SerializeField]private int m_colorIndex;
	[HideInInspector]
	[SerializeField]private int m_symbolIndex;
	#pragma warning restore
	
	public int ColorIndex { get { return m_colorIndex; } }
	public int SymbolIndex { get { return m_symbolIndex; } }

	private void Awake() {
		// Passing -2 makes a fresh ghost pick a random color and a random symbol.
		SetColorAndSymbol(-2, -2);
	}

	public void HideAnimation(float animTime) {
		LeanTween.alpha(m_back.gameObject, 0f, animTime);
		LeanTween.alpha(m_symbol.gameObject, 0f, animTime);
	}
	
	/// <summary>
	/// Updates the indices without touching the sprites.
	/// </summary>
	public void SetColorAndSymbolDataOnly(int colorIndex, int symbolIndex) {
		m_colorIndex = colorIndex;
		m_symbolIndex = symbolIndex;
	}
	
	public void SetColorAndSymbol(int colorIndex, int symbolIndex) {
		colorIndex = colorIndex < -1 ? LevelManager.Instance.GetRandomColor() : colorIndex;
		symbolIndex = symbolIndex < -1 ? LevelManager.Instance.GetRandomSymbol() : symbolIndex;
		
		// When colors are off, the index is forced to -1 and the background is hidden, whatever
		// value was passed.
		if(LevelManager.Instance.ItemColorEnabled) {
			m_colorIndex = colorIndex;
			if(m_colorIndex >=  0) {
				m_back.sprite = PuzzleData.Instance.sphereBackground[m_colorIndex];
			}
		} else {
			m_colorIndex = -1;
		}
		m_back.enabled = m_colorIndex >= 0;
		
		if(LevelManager.Instance.ItemSymbolEnabled) {
			m_symbolIndex = symbolIndex;
			if(m_symbolIndex >= 0) {
				// Symbols come from a different sprite table depending on whether colors are
				// enabled.
				m_symbol.sprite = LevelManager.Instance.ItemColorEnabled ? PuzzleData.Instance.symbols[m_symbolIndex] : PuzzleData.Instance.freeSymbols[m_symbolIndex];
			}
		} else {
			m_symbolIndex = -1;
		}
		m_symbol.enabled = m_symbolIndex >= 0;
	}
}
