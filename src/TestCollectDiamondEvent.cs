/*
 * Carries the DiamondType of a collected diamond.
 */
using UnityEngine;

public class TestCollectDiamondEvent
{
	public DiamondType type;
}
