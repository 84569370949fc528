/*
 * Treasure-hunt popup that, after UpdateModel stores a level index, shows that level's gem, a
 * description and a sprite built from the level's background texture. Entering the closed state
 * clears the sprite and unloads the texture.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UI;

public class PopupTreasureHunt : PopupBase
{
	#region Member Variables

	int m_levelIndex;
	#endregion

	#region Inspector Variables

	[SerializeField] Text m_description;
	[SerializeField] List<GameObject> m_gems;
    [SerializeField] Image m_image;
	#endregion

	#region API
	public void UpdateModel(int levelIndex)
	{
		m_levelIndex = levelIndex;
	}
	#endregion

	#region Callbacks

    protected override void UpdateView()
    {
        base.UpdateView();
        HidAllGems();
        // The index must be within m_gems. Index 0 uses the first description, and every other
        // index uses the second.
        m_gems[m_levelIndex].SetActive(true);
        m_description.text = Localizer.Instance.Resolve(m_levelIndex == 0 ? "TID_DESCR_TREASURE_HUNT_1" : "TID_DESCR_TREASURE_HUNT_2").translation;
        Texture2D tex = PuzzleData.Instance.GetBackgroundTexture(m_levelIndex, false);
        // Builds a new sprite on each update, with a bottom-centre pivot and 204.8 pixels per
        // unit.
        Sprite sprite = UnityEngine.Sprite.Create(tex,new Rect(0,0,tex.width,tex.height), new Vector2(0.5f,0), 204.8f);
        sprite.name = tex.name;
        m_image.sprite = sprite;
    }

    override protected void OnEnterClosed(FSM.State state)
    {
        base.OnEnterClosed(state);

        // Clears the sprite before unloading so the image no longer references the texture.
        if (m_image.sprite != null)
        {
            var image = m_image.sprite.texture;
            m_image.sprite = null;
            Resources.UnloadAsset(image);
        }
    }

    private void HidAllGems()
    {
        foreach (var gem in m_gems)
        {
            gem.SetActive(false);
        }
    }
	#endregion

}
