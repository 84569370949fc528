/*
 * Snaps the object into place by calling FollowPosition.LateUpdate directly, once in Awake and
 * again on every MapFocusChangedImmediately event.
 */
using UnityEngine;

public class MapLoaderCameraBox : MonoBehaviour
{	

	private void Awake()
	{
		EventManager.Connect(Events.MapFocusChangedImmediately, UpdatePosition);

        UpdatePosition();
	}

    private void OnDestroy()
    {
        EventManager.Disconnect(Events.MapFocusChangedImmediately, UpdatePosition);
    }

    void UpdatePosition()
    {
        GetComponent<FollowPosition>().LateUpdate();
    }
}
