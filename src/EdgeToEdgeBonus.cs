/*
 * Awards a bonus score once per turn when a group of linked items spans the grid from the leftmost
 * column to the rightmost one, and plays a particle burst and a "+score" popup for it.
 * ModifiedItemGroupsProcessor drives it. The edge flags are cleared before processing, each item
 * in a group marks which edges it touches, and the group callback turns a full span into a pending
 * award. That award is paid by the dropped-item callback at the dropped cell if it comes;
 * otherwise it is paid after processing at the group's middle-column item.
 */
using UnityEngine;

[RequireComponent(typeof(ModifiedItemGroupsProcessor))]
public class EdgeToEdgeBonus : MonoBehaviour {
	[SerializeField][Header("Animation")]private GameObject m_particlesPrefab = null;
	[SerializeField]private GameObject m_textPrefab = null;

	/// <summary>
	/// Turn index of the last award. -1 means none since reset, so turn 0 can still qualify.
	/// </summary>
	private int m_lastBonusTurn = -1;
	private bool m_hasItemOnLeftEdge = false;
	private bool m_hasItemOnRightEdge = false;
	private bool m_needShowAnim = false;

	private LevelGrid m_grid = null;
	/// <summary>
	/// Flat index (row * Width + column) of the last item seen in the middle column. It is not
	/// cleared between groups, so a group with no middle-column item reuses an earlier value.
	/// </summary>
	private int m_middleItemCellIndex = 0;

	public bool NeedShowAnimation { get { return m_needShowAnim; } }

	private void Start() {
		m_grid = LevelManager.Instance.Grid;

		ModifiedItemGroupsProcessor modifiedItemGroupsProcessor = GetComponent<ModifiedItemGroupsProcessor>();
		modifiedItemGroupsProcessor.OnItemInGroup += HandleItemInGroup;
		modifiedItemGroupsProcessor.OnBeforeProcessing += HandleBeforeProcessing;
		modifiedItemGroupsProcessor.OnGroup += HandleGroup;
		modifiedItemGroupsProcessor.OnDroppedItemInGroup += HandleDroppedItemInGroup;
		modifiedItemGroupsProcessor.OnAfterProcessing += HandleAfterProcessing;

		EventManager.Connect(Events.LevelReset, OnReset);
	}

	void OnDestroy ()
	{
		EventManager.Disconnect(Events.LevelReset, OnReset);
	}

	private void HandleAfterProcessing() {
		if(m_needShowAnim) {
			m_needShowAnim = false;

			// In the LevelComplete state the pending award is dropped with no score and no
			// animation.
			if("LevelComplete".Equals(LevelManager.Instance.CurrentStateName) == false) {
				LevelManager.Instance.AddBonusScore(LevelManager.Instance.EdgeToEdgeScore);
				ShowAnimation(m_grid.GetCellCenter(m_middleItemCellIndex));
				// Moving the recorded turn back by one makes it differ from TurnIndex, so a later
				// group in the same turn can qualify again.
				m_lastBonusTurn--;
			}
		}
	}

	private void OnReset() {
		LeanTween.cancel(gameObject);

		m_hasItemOnLeftEdge = m_hasItemOnRightEdge = m_needShowAnim = false;
		m_lastBonusTurn = -1;
	}

	private void HandleDroppedItemInGroup(int cellIndex, int groupLength) {
		if(m_needShowAnim) {
			m_needShowAnim = false;
			LevelManager.Instance.AddBonusScore(LevelManager.Instance.EdgeToEdgeScore);

			// Moves the popup one cell in from index 0 or Width-1; with Width 7, index 6 becomes 5
			// and index 0 becomes 1.
			if(cellIndex == m_grid.Width - 1) {
				cellIndex--;
			}
			if(cellIndex == 0) {
				cellIndex++;
			}

			ShowAnimation(m_grid.GetCellCenter(cellIndex));
		}
	}

	private void ShowAnimation(Vector3 center) {
		// Lifts the effects three quarters of a cell above the cell center.
		center += Vector3.up * m_grid.CellSize * 0.75f;

		GameObject particles = CFX_SpawnSystem.GetNextObject(m_particlesPrefab, true);
		particles.transform.position = center;
		particles.particleSystem.Play(true);

		GameObject text = (GameObject)Instantiate(m_textPrefab, center, Quaternion.identity);
		text.transform.FindChild("Text").GetComponent<TextMesh>().text = "+" + LevelManager.Instance.EdgeToEdgeScore;
	}

	private void HandleGroup(int groupLength) {
		// Both flags must have been set by items of this same group, and only one award is allowed
		// per recorded turn.
		if(m_hasItemOnLeftEdge && m_hasItemOnRightEdge && m_lastBonusTurn != LevelManager.Instance.TurnIndex) {
			m_lastBonusTurn = LevelManager.Instance.TurnIndex;
			m_needShowAnim = true;
		}

		// Flags reset after every group, so the edges of one group never combine with those of
		// another.
		m_hasItemOnLeftEdge = m_hasItemOnRightEdge = false;
	}

	private void HandleBeforeProcessing() {
		m_hasItemOnLeftEdge = m_hasItemOnRightEdge = false;
	}

	private void HandleItemInGroup(LinkableItem item) {
		if(item.Cell.Column == 0) {
			m_hasItemOnLeftEdge = true;
		}

		if(item.Cell.Column == m_grid.Width - 1) {
			m_hasItemOnRightEdge = true;
		}

		// Integer division picks the middle column; with Width 7 it is column 3, and an item at
		// row 2 gives index 2 * 7 + 3 = 17.
		if(item.Cell.Column == m_grid.Width/2) {
			m_middleItemCellIndex = item.Cell.Row * m_grid.Width + item.Cell.Column;
		}
	}
}
