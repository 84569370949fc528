/*
 * A booster that, once activated, lets the player tap one cell holding a mirror item or an
 * uncollected treasure box and sends that cell GoldenHammerHitItem. Activation puts the booster on
 * the level's wait list, shows the grid highlight and marks every valid target, and ending
 * activation undoes all three. Update reads input in one of two ways. When the level reports an
 * allowed input rect with area, the hit happens on press inside that rect; otherwise it happens on
 * release inside the grid bounds. m_hasRequiredItems is refreshed after each player move and
 * decides whether the booster can be offered.
 */
using UnityEngine;

public class GoldenHammerBooster : BoosterBase {
	[SerializeField]private GridHighlight m_gridHighlight = null;
	[SerializeField]private GameObject m_cursor = null;
	[SerializeField]private GameObject m_cellHighlightPrefab = null;
	[SerializeField]private Transform m_cellHighlightRoot = null;
	[SerializeField]private ParticleSystem m_hitParticles = null;
	
	private bool m_isActivated = false;
	private LevelGrid m_grid = null;
	private bool m_hasRequiredItems = false;
	
	private void Start() {
		m_grid = LevelManager.Instance.Grid;
		EventManager.Connect(Events.LevelPlayerMove, OnPlayerMove);
	}
	
	void OnDestroy ()
	{
		EventManager.Disconnect(Events.LevelPlayerMove, OnPlayerMove);
	}

	private void OnPlayerMove() {
		UpdateHasRequiredItems();
	}
	
	private void UpdateHasRequiredItems() {
		// GetComponentInChildren returns null when nothing matches, and null converts to false.
		bool hasMirrorItems = LevelManager.Instance.Grid.GetComponentInChildren<MirrorItem>();
		bool hasTreasureboxItems = LevelManager.Instance.Grid.GetComponentInChildren<TreasureboxItem>();
		
		m_hasRequiredItems = hasMirrorItems || hasTreasureboxItems;
	}
	
	private void Update() {
		if(m_isActivated) {
			bool mouseTouchStart = Input.GetMouseButtonDown(0);
			bool mouseTouchContinue = Input.GetMouseButton(0);
			bool mouseTouchEnd = Input.GetMouseButtonUp(0);
			Vector3 mouseScreenPos = Input.mousePosition;
			
			if(mouseTouchStart) {
				m_cursor.SetActive(true);
				
				Vector3 cursorPos = LevelCameras.MainCamera.ScreenToWorldPoint(mouseScreenPos);
				// The cursor is placed at a fixed depth of -3.
				cursorPos.z = -3f;
				m_cursor.transform.position = cursorPos;
				
				Rect inputRect = LevelManager.Instance.GetAllowedInputRect();
				Vector3 mousePos = LevelCameras.MainCamera.ScreenToWorldPoint(mouseScreenPos);
				// A rect with zero area means no restriction, and this press branch is skipped. A
				// press outside a restricted rect does nothing and leaves the booster active.
				if(inputRect.width*inputRect.height > 0 && inputRect.Contains(mousePos)) {
					// Divides the world position by the cell size and truncates, so the grid is
					// taken to start at the world origin; with CellSize 1.2, x = 3.7 gives column
					// 3.
					int col = (int)(mousePos.x/m_grid.CellSize);
					int row = (int)(mousePos.y/m_grid.CellSize);
					
					GridCell cell = m_grid[col, row];
					if(CanUseBoosterInCell(cell)) {
						cell.SendEventToItems(Events.GoldenHammerHitItem);
						
						// The sound is posted only when particles are assigned.
						if(m_hitParticles) {
							m_hitParticles.transform.position = cell.transform.position;
							m_hitParticles.gameObject.SetActive(true);
							m_hitParticles.Play();
							
							Fabric.EventManager.Instance.PostEvent("Play/Game/Item/GoldenHammer/Use", Fabric.EventAction.PlaySound);
						}
					}
					
					// Any press inside the rect ends activation, whether or not the cell held a
					// target, and this path spends no booster.
					SetBoosterActivated(false);
					m_cursor.SetActive(false);
				}
			} 
			if(mouseTouchContinue) {
				Vector3 cursorPos = LevelCameras.MainCamera.ScreenToWorldPoint(mouseScreenPos);
				cursorPos.z = -3f;
				m_cursor.transform.position = cursorPos;
			}
			if(mouseTouchEnd) {
				m_cursor.SetActive(false);
				
				Vector3 mousePos = LevelCameras.MainCamera.ScreenToWorldPoint(mouseScreenPos);
				Rect inputRect = LevelManager.Instance.GetAllowedInputRect();
				// Release acts only when there is no restricted rect, so the press path and the
				// release path never both fire for one tap.
				if(inputRect.width*inputRect.height <= 0) {
					Rect gridBounds = m_grid.GetBounds();
					if(gridBounds.Contains(mousePos)) {
						int col = (int)(mousePos.x/m_grid.CellSize);
						int row = (int)(mousePos.y/m_grid.CellSize);
						
						GridCell cell = m_grid[col, row];
						if(CanUseBoosterInCell(cell)) {
							
							cell.SendEventToItems(Events.GoldenHammerHitItem);
							
							if(m_hitParticles) {
								m_hitParticles.transform.position = cell.transform.position;
								m_hitParticles.gameObject.SetActive(true);
								m_hitParticles.Play();
								
								Fabric.EventManager.Instance.PostEvent("Play/Game/Item/GoldenHammer/Use", Fabric.EventAction.PlaySound);
							}
							
							// One booster is spent here only when IsCancelable is true.
							if(IsCancelable) {
								Inventory.Instance.SpendBoosters(BoosterId, 1);
							}
							SetBoosterActivated(false);
						} else {
							// An invalid cell, or a release outside the grid, ends activation
							// without spending a booster.
							CancelBooster();
						}
					} else {
						CancelBooster();
					}
				}
			}
		}
	}
	
	private void CancelBooster() {
		SetBoosterActivated(false);
	}
	
	private bool CanUseBoosterInCell(GridCell cell) {
		TreasureboxItem treasure = cell.GetCellItem<TreasureboxItem>();
		
		MirrorItem mirror = cell.GetCellItem<MirrorItem>();
		
		// A collected treasure box does not count, but any mirror does.
		return (treasure != null && treasure.IsCollected == false) || mirror != null;
	}
	
	public override bool CanUseBooster() {
		TurnQueue turnQueue = LevelManager.Instance.TurnQueue;
		// Needs the PlayerMove state, a non-empty turn queue, at least one target on the grid and
		// permission for GoldenHammer.
		return LevelManager.Instance.CurrentStateName.Equals("PlayerMove") && turnQueue.Items.Count > 0 && m_hasRequiredItems && GameManager.Instance.IsBoosterAllowed(PuzzleData.BoosterId.GoldenHammer);
	}
	
	public override bool IsBoosterAllowedForLevel() {
		// Refreshed here so the answer does not depend on a LevelPlayerMove event having fired.
		UpdateHasRequiredItems();
		return GameManager.Instance.IsBoosterAllowed(PuzzleData.BoosterId.GoldenHammer) && m_hasRequiredItems;
	}
	
	public override void UseBooster() {
		SetBoosterActivated(true);
	}
	
	private void SetBoosterActivated(bool isActivated) {
		// Repeated calls with the same value do nothing, so each activation gets exactly one add
		// to the wait list and one remove.
		if(m_isActivated != isActivated) {
			m_isActivated = isActivated;
			if(m_isActivated) {
				LevelManager.Instance.AddToWaitList(this);
				m_gridHighlight.Show();
				AddCellHighlights();
			} else {
				LevelManager.Instance.RemoveFromWaitList(this);
				m_gridHighlight.Hide();
				RemoveCellHighlights();
			}
		}
	}
	
	private void AddCellHighlights() {
		// Clears old highlights first so that reactivation never stacks duplicates.
		RemoveCellHighlights();
		
		MirrorItem[] mirrors= m_grid.GetComponentsInChildren<MirrorItem>();
		TreasureboxItem[] treasureboxItems = m_grid.GetComponentsInChildren<TreasureboxItem>();
		
		Rect allowedInputRect = LevelManager.Instance.GetAllowedInputRect();
		
		foreach(MirrorItem item in mirrors) {
			Vector3 itemPos = m_grid.GetCellCenter(item.Cell.Column, item.Cell.Row);
			// Targets outside a restricted rect get no highlight, which matches what the press
			// path accepts.
			if(allowedInputRect.width*allowedInputRect.height <= 0 || allowedInputRect.Contains(itemPos)) {
				GameObject highlightGameObject = (GameObject)Instantiate(m_cellHighlightPrefab, item.transform.position, Quaternion.identity);
				highlightGameObject.transform.parent = m_cellHighlightRoot;
			}
		}
		
		foreach(TreasureboxItem item in treasureboxItems) {
			// Collected boxes are skipped, since CanUseBoosterInCell rejects them.
			if(item.IsCollected == false) {
				Vector3 itemPos = m_grid.GetCellCenter(item.Cell.Column, item.Cell.Row);
				if(allowedInputRect.width*allowedInputRect.height <= 0 || allowedInputRect.Contains(itemPos)) {
					GameObject highlightGameObject = (GameObject)Instantiate(m_cellHighlightPrefab, item.transform.position, Quaternion.identity);
					highlightGameObject.transform.parent = m_cellHighlightRoot;
				}
			}
		}
	}
	
	private void RemoveCellHighlights() {
		m_cellHighlightRoot.DestroyAllChildren(false);
	}
}
