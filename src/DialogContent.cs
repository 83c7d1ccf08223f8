using System;

/// <summary>
/// One turn of a dialogue: the speaking NPC, the side its avatar shows on, and its speeches in
/// order.
/// </summary>
[Serializable]
public class DialogContent {
	public enum SIDE {
		LEFT,
		RIGHT
	}

	public SIDE mAvatarSide;
	public NPC mAvatar;
	public string[] mSpeeches;
}
