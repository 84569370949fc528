using UnityEngine;

/**
 * Additional item options that has effect on the logic of the level
 */
    public class ItemStateParams : MonoBehaviour {

		/**
		 * State params.
		 */
		public float StateDelay { get; set; }

		private int m_moveIndex = -1;
		private int m_turnIndex = -1;
		
		public bool IsScissorAnimated { get; set; }
        public int TurnIndex { get { return m_turnIndex; } set { m_turnIndex = value; } }
        public int MoveIndex { get { return m_moveIndex; } set { m_moveIndex = value; } }


		// For the bomb
		public Vector3 BurnMiddlePosition { get; set; }

		// For the squared linkable
		public bool IsFirstLinkAnimated { get; set; }

		/* bomb */
		public bool IsBombTicked { get; set; }
	}
