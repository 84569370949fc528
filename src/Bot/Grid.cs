using System.Collections.Generic;

namespace Bot {
    /// <summary>
    /// Represents grid of items for falling items game.
    /// </summary>
    public class Grid {
        /// <summary>
        /// Represents all items at grid.
        /// </summary>
        private Cell[] cells;
        /// <summary>
        /// Color/symbol link information for each grid cell.
        /// </summary>
        private static CellLinkInfo[] s_cellLinkInfo;

        /// <summary>
        /// Initializes the grid.
        /// </summary>
        /// <param name="width">Each row width.</param>
        /// <param name="height">Number of rows at grid.</param>
        public Grid(int width, int height) {
            Width = width;
            Height = height;
            cells = new Cell[width*height];
            for (int i = 0; i < cells.Length; i++) {
                cells[i] = new Cell();
            }
        }

        /// <summary>
        /// Number of rows at grid.
        /// </summary>
        /// <value>Rows count.</value>
        public int Height { get; private set; }
        /// <summary>
        /// Width of each grid row.
        /// </summary>
        /// <value>Row size.</value>
        public int Width { get; private set; }
        /// <summary>
        /// Total amount of cells at grid.
        /// </summary>
        /// <value>Grid size.</value>
        public int Count {
            get {
                return Width*Height;
            }
        }

        /// <summary>
        /// Get cell with given index.
        /// </summary>
        /// <param name="index">Cell index.</param>
        public Cell this[int index] {
            get {
                return cells[index];
            }
        }

        /// <summary>
        /// Gets cell with given coordinates.
        /// </summary>
        /// <param name="col">Cell column.</param>
        /// <param name="row">Cell row.</param>
        public Cell this[int col, int row] {
            get {
                return cells[GetIndex(col, row)];
            }
        }

        /// <summary>
        /// Gets cell index with given coordinates.
        /// </summary>
        /// <returns>The index.</returns>
        /// <param name="col">Cell column.</param>
        /// <param name="row">Cell row.</param>
        public int GetIndex(int col, int row) {
            return row*Width + col;
        }
        /// <summary>
        /// Get index of row which is empty at given grid column with given item layer(factored in case of collision).
        /// </summary>
        /// <returns>Empty row index or <c>-1</c> if not found.</returns>
        /// <param name="col">Grid column.</param>
        /// <param name="layer">Item layer to check with.</param>
        public int GetTopOpenRow(int col, int layer) {
            bool found = false;
            int row = Height; // start from top
            int topItemAtRow = -1;
            while (--row >= 0) {
                Cell c = this[col, row];
                if (c.HasItem(ItemType.Empty) && HasOpenCellsBelow(col, row, layer)) {
                    // continue searching
                } else {
                    bool cellIsOpen = c.IsOpen(layer);
                    topItemAtRow = cellIsOpen ? row : topItemAtRow;
                    if (row == 0 && cellIsOpen) {
                        found = true;
                        break;
                    }
                    if (!cellIsOpen) {
                        found = row < Height - 1;
                        if (found) {
                            row = topItemAtRow;
                        }
                        break;
                    }
                }
            }

            return found ? row : -1;
        }

        /// <summary>
        /// Check if there is open cell below given one with given layer(or both if layer is less than zero).
        /// </summary>
        /// <param name="col">Grid column.</param>
        /// <param name="row">Grid row.</param>
        /// <param name="layer">Layer index.</param>
        public bool HasOpenCellsBelow(int col, int row, int layer) {
            while (--row >= 0) {
                Cell c = this[col, row];
                if (c.IsOpen(layer)) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Check if any column has an open cell reachable from the grid top with given layer(or both if layer is less than zero).
        /// </summary>
        /// <param name="layer">Layer index.</param>
        public bool HasTopOpenCells(int layer) {
            for (int t = 0; t < Width; t++) {
                int mt = Height;
                while (--mt >= 0) {
                    Cell c = this[t, mt];
                    bool cIsOpen = c.IsOpen(layer);
                    if (cIsOpen) {
                        return true;
                    }
                    if (!c.HasItem(ItemType.Empty)) {
                        break;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Look for possible move by searching at least one linked group.
        /// </summary>
        /// <returns>
        /// <c>true</c> if there is at least one linked group with length greater than one; otherwise, <c>false</c>.
        /// </returns>
        public bool HasLinkedItems() {
            for (int i = 0; i < cells.Length; i++) {
                Item li = cells[i].GetLinkableItem();
                if (li != null) {
                    List<int> indices = GetNeighbourIndices(i);
                    for (int t = 0; t < indices.Count; t++) {
                        int mi = indices[t]; // index for neighbour item
                        Cell neighbourCell = cells[mi];
                        Item linkItem = neighbourCell.GetLinkableItem();
                        if (linkItem != null) {
                            if ((linkItem.Color == li.Color && linkItem.Color >= 0 ) || (linkItem.Symbol == li.Symbol && linkItem.Symbol >= 0)) {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Searches for linked groups of same items in sense of its color and symbol.
        /// </summary>
        /// <returns>The linked items.</returns>
        public CellLinkInfo[] GetLinkedGroups() {
            if (s_cellLinkInfo == null || s_cellLinkInfo.Length != Count) {
                s_cellLinkInfo = new CellLinkInfo[Count];
                for (int i = 0; i < Count; i++) {
                    s_cellLinkInfo[i] = new CellLinkInfo();
                }
            } else {
                for (int i = 0; i < s_cellLinkInfo.Length; i++) {
                    s_cellLinkInfo[i].Reset();
                }
            }
            int groupIndex = 0;
            for (int i = 0; i < Count; i++) {
                s_cellLinkInfo[i].cellIndex = i;
                Item li = cells[i].GetLinkableItem();
                if (li != null && s_cellLinkInfo[i].groupIndex < 0) {
                    // check neighbours
                    if (MarkNeighbours(i, s_cellLinkInfo, groupIndex)) {
                        groupIndex++;
                    }
                }
            }
            return s_cellLinkInfo;
        }

        /// <summary>
        /// Mark link group of same object at grid cells using given index of one of the objects and
        /// return value whether group length is greater than one.
        /// </summary>
        /// <param name="cellIndex">Cell index.</param>
        /// <param name="linkInfo">Link info per cell grid.</param>
        /// <param name="groupIndex">Current link group index.</param>
        /// <returns>Whether link group was found and it's length is greater than one</returns>
        private bool MarkNeighbours(int cellIndex, CellLinkInfo[] linkInfo, int groupIndex) {
            bool lengthGreatherThanOne = false;
            Item li = cells[cellIndex].GetLinkableItem();
            List<int> indices = GetNeighbourIndices(cellIndex);
            for (int t = 0; t < indices.Count; t++) {
                int index = indices[t]; // index for neighbour item
                Cell cell = cells[index];
                Item item = cell.GetLinkableItem();
                if (item != null) {
                    bool colorMatch = item.Color == li.Color && !(item.Color < 0);
                    bool symbolMatch = item.Symbol == li.Symbol && !(item.Symbol < 0);
                    if (linkInfo[index].groupIndex < 0) {
                        if (colorMatch || symbolMatch) {
                            linkInfo[index].isColorLinked = colorMatch;
                            linkInfo[index].isSymbolLinked = symbolMatch;
                            linkInfo[index].groupIndex = groupIndex;
                            linkInfo[cellIndex].groupIndex = groupIndex;
                            linkInfo[cellIndex].isColorLinked |= colorMatch;
                            linkInfo[cellIndex].isSymbolLinked |= symbolMatch;
                            lengthGreatherThanOne = true;
                            // look for more items
                            MarkNeighbours(index, linkInfo, groupIndex);
                        }
                    }
                }
            }
            return lengthGreatherThanOne;
        }
        /// <summary>
        /// Retrieves indexes for all neighbour cells.
        /// </summary>
        /// <returns>Neighbour cell indices.</returns>
        /// <param name="index">Cell index.</param>
        public List<int> GetNeighbourIndices(int index) {
            int row = index / Width;
            int col = index % Width;
            List<int> indices = new List<int>();

            if (col - 1 >= 0) {
                indices.Add(GetIndex(col - 1, row));
            }
            if (col + 1 < Width) {
                indices.Add(GetIndex(col + 1, row));
            }
            if (row - 1 >= 0) {
                indices.Add(GetIndex(col, row - 1));
            }
            if (row + 1 < Height) {
                indices.Add(GetIndex(col, row + 1));
            }

            if (col - 1 >= 0 && row - 1 >= 0) {
                indices.Add(GetIndex(col - 1, row - 1));
            }
            if (col + 1 < Width && row + 1 < Height) {
                indices.Add(GetIndex(col + 1, row + 1));
            }
            if (col - 1 >= 0 && row + 1 < Height) {
                indices.Add(GetIndex(col - 1, row + 1));
            }
            if (col + 1 < Width && row - 1 >= 0) {
                indices.Add(GetIndex(col + 1, row - 1));
            }

            return indices;
        }
    }
}
