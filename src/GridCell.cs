using System.Collections.Generic;
using UnityEngine;
/**
 * A single cell in the grid. Handles item adding, item removal/destroy and item falling event.
 */
public class GridCell : MonoBehaviour {

    // Row and column are private, they're set via the Init function..

        #region Serialized FIelds
        [SerializeField]
        private int m_row;                  // the row and column of this cell
        [SerializeField]
        private int m_column;
        #endregion


        public int Row { get { return m_row; } set { m_row = value; } }
        public int Column { get { return m_column; } }

        private List<GameObject> m_itemsCache;           // a list of items that reside in this cell.


        /**
         * Called from the level management script, sets the row and the column and updates the name accordingly.
         */
        public void Init(int column, int row) {
            m_row = row;
            m_column = column;
            name = "Cell" + row + "-" + column;
        }

        /**
         * Returns (initializes) the local cache.
         */
        private List<GameObject> GetCache() {
            if (m_itemsCache == null) {
                m_itemsCache = new List<GameObject>(4);
            }
            return m_itemsCache;
        }

        /**
         * Returns the item of the specified type if such exists.
         * At the editor the cell can contain just one instance, so fill be taken from "GetComponentInChildren".
         * At runtime it'll take from the cache since there can also be a red pulsing sprite under an item that visually require that the item here can be broken.
         */
        public T GetCellItem<T>() where T : Component {
            if (Application.isPlaying) {
                List<GameObject> items = GetCache();
                int itemsCount = items.Count;
                for (int i = 0; i < itemsCount; i++) {
                    T objectComponent = items[i].GetComponent<T>();
                    if (objectComponent) {
                        return objectComponent;
                    }
                }
            }
            else {
                return GetComponentInChildren<T>();
            }
            return null;
        }

        /**
         * Returns the item if the specified type if it's falling (takes into consideration the fact that parallax objects are targeting an item in unexpected way).
         */
        public BaseItem GetCellItemCanFall() {
            for (int i = 0; i < transform.childCount; i++) {
                BaseItem obj = transform.GetChild(i).GetComponent<BaseItem>();
                if (obj && obj.CanFall) {
                    return obj;
                }
            }
            return null;
        }

        /**
         * Returns the first item in this cell that can be broken.
         */
        public BaseItem GetCellItemCanBreak() {
            for (int i = 0; i < transform.childCount; i++) {
                BaseItem obj = transform.GetChild(i).GetComponent<BaseItem>();
                if (obj && obj.CanBreak) {
                    return obj;
                }
            }
            return null;
        }

        /**
         * Checks if all the items in this cell are idle
         */
        public bool IsAllCellItemsIdle() {
            bool isAllIdle = true;
            for (int i = 0; i < transform.childCount; i++) {
                BaseItem obj = transform.GetChild(i).GetComponent<BaseItem>();
                if (obj) {
                    isAllIdle &= obj.IsIdle();
                    if (!isAllIdle) {
                        break;
                    }
                }
            }
            return isAllIdle;
        }

        /**
         * Returns true if one of the item in the cell aren't open, furthermore aren't falling. Meaning that the block that started falling is still being fallen behind this block.
         */
        public bool IsBlockFalling() {

            // no childs
            if (transform.childCount == 0) {
                return false;
            }

            // there's a block which is not open
            for (int i = 0; i < transform.childCount; i++) {
                BaseItem obj = transform.GetChild(i).GetComponent<BaseItem>();
                if (obj && obj.IsCloseCell && !obj.CanFall) {
                    return true;
                }
            }

            return false;
        }

        /**
         * Returns true if none of the items in the cell closes it.
         */
        public bool IsOpen() {

            // no childs
            if (transform.childCount == 0) {
                return true;
            }

            // there's a block which is not open
            for (int i = 0; i < transform.childCount; i++) {
                BaseItem obj = transform.GetChild(i).GetComponent<BaseItem>();
                if (obj && obj.IsCloseCell) {
                    return false;
                }
            }

            return true;
        }


        /**
         * Does the reverse order for destroying items...
         */
        public void SendEventToItems(Events eventId) {
            int i = transform.childCount;
            while(--i >= 0) {
                BaseItem obj = transform.GetChild(i).GetComponent<BaseItem>();
                if (obj) {
                    obj.ProcessEvent(eventId);
                }
            }
        }

        /**
         * So level design is easier.
         */
        [SerializeField]
        private Color m_gizmoColor = Color.green;
        private void OnDrawGizmos() {
            Gizmos.color = m_gizmoColor;
            Gizmos.DrawWireCube(transform.position, Vector3.one * 0.1f);
        }

        /**
         * Adds an item to this cell.
         */
        public void AddItem(GameObject item) {
            item.transform.parent = transform;
            GetCache().Add(item);
        }
        /**
         * Removes an item from this cell.
         */
        public void RemoveItem(GameObject item) {
            item.transform.parent = null;
            GetCache().Remove(item);     // remove the item from the local cache
        }

        /**
         * Returns the item of the cell that this item currently reside within.
         */
        public static GridCell GetItemCell(GameObject item) {
            return item.transform.parent ? item.transform.parent.GetComponent<GridCell>() : null;
        }

        /**
         * Returns the item of this cell that resides at the given layer.
         */
        public BaseItem GetCellItemAtLayer(int layer) {
            for (int i = 0; i < transform.childCount; i++) {
                BaseItem obj = transform.GetChild(i).GetComponent<BaseItem>();
                if (obj != null && obj.Layer == layer) {
                    return obj;
                }
            }
            return null;
        }

        /**
         * Removes all items at this cell
         */
        public void RemoveAllItems() {
            int i = transform.childCount;
            while(--i >= 0) {
                BaseItem item = transform.GetChild(i).GetComponent<BaseItem>();
                if (item != null) {
                    DestroyImmediate(item.gameObject);
                }
            }
        }

        /**
         * Sets the background visiblity
         */
        public void SetBackgroundVisible(bool isVisible) {
            SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
            if (spriteRenderer != null) {
                spriteRenderer.enabled = isVisible;
            }
        }
        /**
         * Sets the background sprite of this cell
         */
        public void SetBackground(Sprite sprite) {
            SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
            if (spriteRenderer != null) {
                spriteRenderer.sprite = sprite;
            }
        }
}
