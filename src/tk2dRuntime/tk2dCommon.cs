/*
 * Declares an interface for forcing sprite-collection rebuilds, tile flag bits 24 to 26, and game
 * location states.
 */
using System;

namespace tk2dRuntime
{
	public interface ISpriteCollectionForceBuild {
		bool UsesSpriteCollection(tk2dSpriteCollectionData spriteCollection);
		void ForceBuild();
	}
}

[Flags]
public enum tk2dTileFlags
{
	None = 0,
	Rot90 = 1 << 26,
	FlipY = 1 << 25,
	FlipX = 1 << 24,
}

public enum GameLocation {
	GameLaunch,
	MatchCreationScreen,
	MatchupLobbyScreen,
	StatsScreen,
	OnResume
}
