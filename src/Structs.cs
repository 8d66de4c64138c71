/*
 * Plain data shared by the scripts: enums for the game, player and movement states, and the
 * per-level record that the map and level panels read and fill.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Structs
{
	public enum GameState
	{
		Idle,
		MainMenu,
		SelectLevel,
		Play,
		Pause,
		GameOver,
		LevelEnded
	}

	public enum PlayerState
	{
		Idle,
		Swiming,
		Dead,
		ConchProtected,
		EnterDoor
	}

	public enum PlayerOrientation
	{
		Left,
		Right
	}

	public enum PlayerOverObject
	{
		Nothing,
		Switch,
		Conch
	}

	public enum PlayerTypeMovement
	{
		Joystick,
		ClickThere
	}

	/// <summary>
	/// One line of Levels/Level.txt with the player's saved progress on it.
	/// </summary>
	public struct Level
	{
		public int numLevel;
		public int numFishesMax;
		public int numFishesGet;
		public int points2Stars;
		public int points3Stars;
		public int starsUnlock;
		public int numBestPoints;
		public int starsGet;
		public bool IsPassed;
		public bool IsActive;
		public Vector3 AvatarPosition;
		public Vector3 FriendPosition;
		/// <summary>
		/// A reference inside a struct: copies of a Level share one dictionary, and a default Level
		/// holds null here.
		/// </summary>
		public Dictionary<string, int> UserScores;
	}
}
