/*
 * Grid logic for a drop-and-link puzzle: items are dropped into columns, linked color or symbol
 * groups are scored or cleared, and items fall down or move up one row per pass. All state lives
 * in the Grid; row 0 is the bottom, since falling lowers the row index and moving up raises it.
 * Callers decide the order of drop, score, remove, fall and move-up steps.
 */
namespace Bot {
    public class GameController {
        public Grid grid;
        public GameController(int width, int height) {
            grid = new Grid(width, height);
        }

        /// <summary>
        /// GetTopOpenRow returns a negative row when the column has no open cell on that layer.
        /// </summary>
        public bool CanDrop(int col, int layer) {
            return grid.GetTopOpenRow(col, layer) >= 0;
        }

        /// <summary>
        /// Returns false and leaves the grid unchanged when the column is full on the item's layer.
        /// </summary>
        public bool DropItem(Item newItem, int col) {
            int row = grid.GetTopOpenRow(col, newItem.Layer);
            if (row < 0)
                return false;
            grid[col, row].AddItem(newItem);
            return true;
        }

        /// <summary>
        /// Per-group totals indexed by groupIndex, shared by all instances and reused between
        /// calls.
        /// </summary>
        private static int[] s_groupsLength;
        /// <summary>
        /// Counts the score of groups of linked symbol/color in current grid situation
        /// </summary>
        /// <returns>The score computed from the length of each group of linked items, summed up over all groups.</returns>
        public int CountGridScore() {
            // Reallocated only when the cell count changes; otherwise zeroed below, so totals from
            // a previous call never leak in.
            if (s_groupsLength == null || s_groupsLength.Length != grid.Count) {
                s_groupsLength = new int[grid.Count];
            }
            for (int i = 0; i < s_groupsLength.Length; i++) {
                s_groupsLength[i] = 0;
            }

            CellLinkInfo[] linkInfo = grid.GetLinkedGroups();
            for (int i = 0; i < linkInfo.Length; i++) {
                // A negative groupIndex means the cell belongs to no group.
                if (linkInfo[i].groupIndex >= 0) {
                    // we are in linked group
                    // we count each linked indicator of color/symbol separately
                    s_groupsLength[linkInfo[i].groupIndex] += linkInfo[i].isColorLinked ? 1 : 0;
                    s_groupsLength[linkInfo[i].groupIndex] += linkInfo[i].isSymbolLinked ? 1 : 0;
                }
            }
            int score = 0;
            for (int i = 0; i < s_groupsLength.Length; i++) {
                // A group of length L scores (L*L + L) * 15, so longer groups grow faster: L = 3
                // gives (9 + 3) * 15 = 180, while three groups of length 1 give 90; unused slots
                // stay 0 and add nothing.
                score += (s_groupsLength[i] * s_groupsLength[i] + s_groupsLength[i]) * 15;
            }
            return score;
        }

        /// <summary>
        /// Find and remove all items which are part of some linked group
        /// </summary>
        public void RemoveLinked() {
            // linkInfo is indexed like grid[i], one entry per cell.
            CellLinkInfo[] linkInfo = grid.GetLinkedGroups();
            for (int i = 0; i < linkInfo.Length; i++) {
                if (linkInfo[i].groupIndex >= 0) {
                    // When both links hold, the whole item goes; when only one does, just that
                    // property is stripped and the item stays.
                    if (linkInfo[i].isColorLinked && linkInfo[i].isSymbolLinked) {
                        grid[i].RemoveItem(grid[i].GetLinkableItem().Type);
                    } else if (linkInfo[i].isColorLinked) {
                        grid[i].GetLinkableItem().RemoveColor();
                    } else if (linkInfo[i].isSymbolLinked) {
                        grid[i].GetLinkableItem().RemoveSymbol();
                    }
                }
            }
        }

        /// <summary>
        /// Walks downward from the row just under the item and counts how many rows it can drop,
        /// stopping at the first empty cell with no open cell below it or at a wind item. For
        /// example, with the item at row 3, rows 2 and 1 empty with open cells below, and row 0
        /// empty with none below, the loop breaks at row 0 and the result is 2.
        /// </summary>
        private int CountCellsToFall(int col, int row, int layer = 0) {
            int cellsToFall = 0;
            int topCellwithItemToFall = -1;
            int t = row;
            while (--t >= 0) {
                Cell testedCell = grid[col, t];
                if (testedCell.HasItem(ItemType.Empty)) {
                    if (grid.HasOpenCellsBelow(col, t, layer))
                        cellsToFall++;
                    else
                        break;// stop when there exists block below empty cell
                } else if (testedCell.HasItem(ItemType.Wind)) {
                    // A wind item reached before any open occupied cell cancels the whole move;
                    // one reached after such a cell still stops the scan but keeps the count.
                    if (topCellwithItemToFall < 0) {
                        cellsToFall = 0; // do not move item if there is windmill below
                    }
                    break; // if there is wind mill above then movement stop
                } else {
                    // An occupied cell adds to the count only when it is open on the item's layer.
                    bool cellIsOpen = testedCell.IsOpen(layer);
                    topCellwithItemToFall = cellIsOpen ? t : topCellwithItemToFall;
                    if (cellIsOpen)
                        cellsToFall++;
                }
            }
            return cellsToFall;
        }

        /// <summary>
        /// Move items who can fall down.
        /// </summary>
        public void FallItems() {
            // Scans from the bottom row up, so lower items settle first and a moved item lands in
            // a row that has already been visited, so it is not moved twice in one pass.
            for (int row = 0; row < grid.Height; row++) {
                for (int col = 0; col < grid.Width; col++) {
                    Cell cell = grid[col, row];
                    Item item = cell.GetItemCanFall();
                    if (item != null) {
                        int cellsToFall = CountCellsToFall(col, row, item.Layer);
                        if (cellsToFall > 0) {
                            // Moves the item in one step rather than one row at a time.
                            int targetRow = row - cellsToFall;
                            cell.RemoveItem(item);
                            grid[col, targetRow].AddItem(item);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Move up items who can be moved up.
        /// </summary>
        /// <returns>Number of hits at grid top.</returns>
        public int MoveUpItems() {
            int hitTop = 0;
            // Scans from the top row down, so an item moved into row + 1 is not visited again in
            // the same pass.
            int row = grid.Height;
            while (--row >= 0) {
                for (int col = 0; col < grid.Width; col++) {
                    Cell cell = grid[col, row];
                    Item item = cell.GetItemCanMoveUp();
                    if (item != null) {
                        bool shouldMove = true;
                        // A wind item moves only when the cell directly below also holds an item
                        // that can move up; on row 0 it never moves.
                        if (item.Type == ItemType.Wind) {
                            shouldMove = false;
                            shouldMove |= row > 0 && grid[col, row - 1].GetItemCanMoveUp() != null;
                        }
                        if (shouldMove) {
                            // An item on the top row cannot move; it counts as a hit and clears
                            // movable items from the top hitTopDestroyCount rows of that column,
                            // including itself. With Height 6 and the default 2, rows 5 and 4 are
                            // cleared, so row 4 finds nothing left to move.
                            if (row + 1 >= grid.Height) {
                                hitTop++;
                                for (int t = 0; t < hitTopDestroyCount; t++) {
                                    Item hitItem = grid[col, grid.Height - 1 - t].GetItemCanMoveUp();
                                    if (hitItem != null)
                                        grid[col, grid.Height - 1 - t].RemoveItem(hitItem);
                                }
                            } else {
                                cell.RemoveItem(item);
                                grid[col, row + 1].AddItem(item);
                            }
                        }
                    }
                }
            }
            return hitTop;
        }
        /// <summary>
        /// Number of rows, counted down from the top, cleared in a column on each top hit.
        /// </summary>
        public int hitTopDestroyCount = 2;
    }
}
