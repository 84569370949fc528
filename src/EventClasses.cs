/*
 * Plain payload classes carried with game events; each holds only the values its event needs,
 * mostly as public fields filled in by whoever raises the event.
 */
using UnityEngine;

public class EventCoinsPurchased  {

	public string m_productId;
	
}

public class LevelEndEvent {
    public bool m_complete;
}

public class LivesUpdatedEvent {
	public int m_count;
	public int m_delta;
}

public class AllStarsUpdatedEvent {
    public int m_count;
}

public class BoosterCountUpdatedEvent {
	public PuzzleData.BoosterId	m_boosterId;
	public int					m_count;
}

public class MapEvent {
    public int m_levelIndex;
}

public class MapEventLevelFailed : MapEvent {
}
public class MapEventLevelActivated : MapEvent {
}

public class MapEventLevelCompleted : MapEvent {
    public int m_previousStars;
    /// <summary>
    /// Looked up from GameProgress on every read, unlike m_previousStars, which is fixed when the
    /// event is built.
    /// </summary>
    public int CurrentStars {
        get {
            return GameProgress.Instance.GetLevelStars(GameManager.Instance.GetLevelDataNameByLevelIndex(m_levelIndex));
        }
    }
}

public class AudioEvent {
	public AudioEvent(int id)
	{
		m_id = id;
	}
	/// <summary>
	/// Read-only; the id can only be set through the constructor.
	/// </summary>
	public int Id {get {return m_id;} }
	int m_id;
}

public class LinkCreatedEvent {
	public LinkCreatedEvent(LinkableItem item, bool isColorLink, bool isFirstLink)
	{
		Item		= item;
		IsColorLink	= isColorLink;
		IsFirstLink	= isFirstLink;
	}

	/// <summary>
	/// Private setters fix these values once the constructor has run.
	/// </summary>
	public LinkableItem		Item		{get; private set;}
	public bool				IsColorLink	{get; private set;}
	public bool				IsFirstLink	{get; private set;}
}

public class LevelHitTheRoofEvent {
    public int count;
}

public class LocalizationReloaded {
	public string currentLanguage;
	
	public LocalizationReloaded (string currentLanguage) {
		this.currentLanguage = currentLanguage;
	}
}
