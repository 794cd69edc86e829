/*
 * Builds a staggered grid of InfoHex icons for whatever a level contains. InitializeHexes tests
 * each hex type against the LevelContents bit flags and instantiates a hidden hex for each match.
 * Enemies, weapons and vehicles each go on their own row. ShowHexes and HideHexes then animate all
 * of the hexes together.
 */
using UnityEngine;
using System.Collections.Generic;

public class InfoHexLayout : MonoBehaviour {
	[SerializeField]
	private InfoHex				InfoHexPrefab;

	[SerializeField]
	private float				StepWidth = 0.229f;
	[SerializeField]
	private float				StepHeight = 0.267f;

	private List<InfoHex>		Hexes = new List<InfoHex>();

	public bool IsInitialized () {
		// Hexes are only ever added here, so any hex means InitializeHexes already ran; a level
		// with no matching flags stays uninitialized.
		return Hexes.Count > 0;
	}

	public void InitializeHexes (LevelContents InLevelContents) {
		int RowNum = 0;
		int IndexInRow = 0;

		if (HexIsInLevelContents(InfoHexType.EnemyGround, InLevelContents)) {
			AddHex(InfoHexType.EnemyGround, RowNum, IndexInRow++);
		}

		if (HexIsInLevelContents(InfoHexType.EnemyAir, InLevelContents)) {
			AddHex(InfoHexType.EnemyAir, RowNum, IndexInRow++);
		}
		
		if (HexIsInLevelContents(InfoHexType.EnemyRex, InLevelContents)) {
			AddHex(InfoHexType.EnemyRex, RowNum, IndexInRow++);
		}

		// A new row starts only if the previous group placed at least one hex, so empty groups
		// leave no blank rows.
		if (IndexInRow > 0) {
			IndexInRow = 0;
			RowNum++;
		}

		if (HexIsInLevelContents(InfoHexType.WeaponStunbaton, InLevelContents)) {
			AddHex(InfoHexType.WeaponStunbaton, RowNum, IndexInRow++);
		}

		if (HexIsInLevelContents(InfoHexType.WeaponTurret, InLevelContents)) {
			AddHex(InfoHexType.WeaponTurret, RowNum, IndexInRow++);
		}

		if (IndexInRow > 0) {
			IndexInRow = 0;
			RowNum++;
		}

		if (HexIsInLevelContents(InfoHexType.VehicleGyro, InLevelContents)) {
			AddHex(InfoHexType.VehicleGyro, RowNum, IndexInRow++);
		}

		if (HexIsInLevelContents(InfoHexType.VehicleJeep, InLevelContents)) {
			AddHex(InfoHexType.VehicleJeep, RowNum, IndexInRow++);
		}

		if (HexIsInLevelContents(InfoHexType.VehicleChopper, InLevelContents)) {
			AddHex(InfoHexType.VehicleChopper, RowNum, IndexInRow++);
		}
	}

	public void ShowHexes () {
		for (int i = 0; i < Hexes.Count; i++) {
			InfoHex CurHex = Hexes[i];
			CurHex.Show();
		}
	}

	public void HideHexes () {
		for (int i = 0; i < Hexes.Count; i++) {
			InfoHex CurHex = Hexes[i];
			CurHex.Hide();
		}
	}

	private void AddHex (InfoHexType HexType, int RowNum, int IndexInRow) {
		Vector2 HexPos = GetPos(RowNum, IndexInRow);

		InfoHex NewInfoHex = Instantiate(InfoHexPrefab);
		// Parented under this layout, so HexPos below is in this layout's local space.
		NewInfoHex.transform.SetParent(transform);
		NewInfoHex.transform.ResetLocals(WadeUtils.ResetType.All);

		NewInfoHex.transform.localPosition = HexPos;

		NewInfoHex.SetHexType(HexType);
		// Each new hex starts at zero scale until ShowHexes runs.
		NewInfoHex.HideImmediately();

		Hexes.Add(NewInfoHex);
	}

	private Vector2 GetPos (int RowNum, int IndexInRow) {
		Vector2 Pos = new Vector2();

		Pos.x = IndexInRow * StepWidth;
		// Each step along a row also drops by half a step height, giving the hex stagger. With the
		// defaults, row 1 index 2 sits at x 0.458 and y -(0.267 + 0.267) = -0.534.
		Pos.y = -((RowNum * StepHeight) + (IndexInRow * (StepHeight / 2f)));

		return Pos;
	}

	private bool HexIsInLevelContents (InfoHexType HexType, LevelContents InLevelContents) {
		// The enum value is a bit index into LevelContents, so type 3 tests mask 8.
		int LevelContentFlags = 1 << (int)HexType;
		int InLevelContensInt = (int)InLevelContents;
		bool bHexIsInLevel = ((LevelContentFlags & InLevelContensInt) != 0);
		return bHexIsInLevel;
	}
}
