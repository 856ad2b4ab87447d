// Stand-in for the fighting-engine asset (UFE): its config as plain data, as the scripts use it. The
// fight itself is not rebuilt: it is reduced to player 1's life, which the host sets.
using UnityEngine;

public enum HitStrengh { Light, Medium, Heavy, Crumple }

public class Hit {
	public HitStrengh hitStrength;
	public float damageOnHit;
	public bool damageScaling;
}
public class AttackMove {
	public Hit[] hits;
}
public class MoveSet {
	public AttackMove[] attackMoves;
}
public class Stage {
	public float leftBoundary;
	public float rightBoundary;
	public Texture2D screenshot;
	public GameObject prefab;
}

// An asset: shared, never copied with a scene object.
public class CharacterInfo : Object {
	public string characterName;
	public Texture2D profilePictureSmall;
	public GameObject characterPrefab;
	public float lifePoints;
	public MoveSet[] moves;
}
// The config asset.
public class GlobalInfo : Object {
	public CharacterInfo[] characters;
	public Stage[] stages;
	public CharacterInfo p1CharStorage;
	public CharacterInfo p2CharStorage;
	public Stage selectedStage;
}

public class FightPlayer {
	public float currentLifePoints;
}
public static class UFE {
	static FightPlayer player1;
	/// <summary>Starts a fight: player 1 gets the life of the config's p1CharStorage.</summary>
	public static void StartGame(GlobalInfo config) {
		player1 = new FightPlayer { currentLifePoints = config.p1CharStorage.lifePoints };
	}
	public static FightPlayer GetPlayer1() { return player1; }
	public static void EndGame() { player1 = null; }
}
