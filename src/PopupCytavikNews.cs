/*
 * Popup type that adds no members of its own to PopupBase.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupCytavikNews : PopupBase
{
}
