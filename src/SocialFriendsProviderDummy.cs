/// <summary>
/// Supplies a fixed offline set of social friends instead of querying a network. Every read of
/// Friends yields six Facebook-tagged entries whose SocialId and Id run from "1" to "6", all marked
/// as already playing.
/// </summary>
public class SocialFriendsProviderDummy : SocialFriendsProviderBase {

	private const int NUMBER_OF_FRIENDS = 10;

	#region implemented abstract members of SocialFriendsProviderBase

	public override System.Collections.Generic.List<SocialFriend> Friends {
		get {
			// A new list is built on every read, so changes a caller makes to it never carry over
			// to later reads. Each avatar is a file URL into Art/Avatars, one folder above
			// Application.dataPath.
			return new System.Collections.Generic.List<SocialFriend>(){
				new SocialFriend(){ Provider = SocialEnums.Network.Facebook, SocialId = "1", Id= "1", Name = "Lionel Messi", AvatarUrl = "file://" +UnityEngine.Application.dataPath + "/../Art/Avatars/messi.jpg", AlreadyPlaying = true},
				new SocialFriend(){ Provider = SocialEnums.Network.Facebook, SocialId = "2", Id= "2", Name = "Neymar", AvatarUrl = "file://" +UnityEngine.Application.dataPath + "/../Art/Avatars/neymar.jpg",  AlreadyPlaying = true},
				new SocialFriend(){ Provider = SocialEnums.Network.Facebook, SocialId = "3", Id= "3", Name = "Luis Suarez", AvatarUrl = "file://" +UnityEngine.Application.dataPath + "/../Art/Avatars/suarez.jpg",  AlreadyPlaying = true},
				new SocialFriend(){ Provider = SocialEnums.Network.Facebook, SocialId = "4", Id= "4", Name = "Fernando Torres", AvatarUrl = "file://" +UnityEngine.Application.dataPath + "/../Art/Avatars/torres.jpg",  AlreadyPlaying = true},
				new SocialFriend(){ Provider = SocialEnums.Network.Facebook, SocialId = "5", Id= "5", Name = "Zinedine Zidane", AvatarUrl = "file://" +UnityEngine.Application.dataPath + "/../Art/Avatars/zidane.jpg",  AlreadyPlaying = true},
				new SocialFriend(){ Provider = SocialEnums.Network.Facebook, SocialId = "6", Id= "6", Name = "Alexandr Kerzhakov", AvatarUrl = "file://" +UnityEngine.Application.dataPath + "/../Art/Avatars/kerzhakov.jpg",  AlreadyPlaying = true}
			};
		}
		// Assigned values are discarded, so the getter keeps returning the same six entries.
		protected set {
		}
	}

	#endregion
}
