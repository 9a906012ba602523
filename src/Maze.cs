/*
 * Builds the playable maze. MazeSpawner seeds the random generator and reads the saved size. It
 * asks RecursiveTreeMazeGenerator for wall flags and loot, then instantiates floors, roofs, walls,
 * loot and corner pillars. While placing walls it fills each MazeCell's neighbours list with the
 * cells on its open sides. Gorgons walk and search that list, so the spawner must wake before any
 * Gorgon.Start.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// MazeCell stores a cell's wall flags, loot, visit count and the open-side neighbours that
/// monsters move between.
/// </summary>
public class MazeCell {
	public bool IsVisited, WallRight, WallFront, WallLeft, WallBack;
	Vector2 loc;
	public Vector3 position;
	public int timesVisited = 0;
	public List<MazeCell> neighbours = new List<MazeCell>();


	/// <summary>
	/// The world position is read from MazeSpawner.instance, so a cell can only be built once the
	/// spawner's Awake has set it.
	/// </summary>
	public MazeCell(int x, int y) {
		loc = new Vector2(x, y);

		var ms = MazeSpawner.instance;
		float step = ms.CellSize + (ms.AddGaps ? .2f : 0);
		position = new Vector3(x*step, 0f, y*step);
	}

	public int x { get { return (int)loc.x; } }
	public int y { get { return (int)loc.y; } }

	public Loot.Type loot;

}

public class MazeSpawner : MonoBehaviour {
	public static MazeSpawner instance;

	public bool FullRandom = false;
	public int RandomSeed = 12345;
	public GameObject Floor = null;
	public GameObject Roof = null;
	public GameObject Wall = null;
	public GameObject Pillar = null;

	public GameObject sword, shield, coin;

	[HideInInspector]
	public int Rows = 10;
	[HideInInspector]
	public int Columns = 10;
	[HideInInspector]
	public readonly float CellSize = 4; //Must be 5 or less or the gargoyles will start getting stuck going around curved corners

	private BasicMazeGenerator mMazeGenerator = null;

	public bool AddGaps = true;

	public MazeCell GetMazeCell(int row, int column) {
		if (mMazeGenerator != null)
			return mMazeGenerator.GetMazeCell(row, column);

		return null;
	}

	void Awake() {
		instance = this;
		if (!FullRandom)
		{
			// Without FullRandom, the fixed seed means the same maze size always gives the same
			// layout and loot.
			Random.InitState(RandomSeed);
		}
		Columns = PlayerPrefs.GetInt("MazeWidth", 10);
		Rows = PlayerPrefs.GetInt("MazeLength", 10);
		mMazeGenerator = new RecursiveTreeMazeGenerator(Rows, Columns);

		mMazeGenerator.GenerateMaze();

		// Each cell is placed on a grid of CellSize plus 0.2 per step when AddGaps is on. Example:
		// column 3 and row 2 give x 12.6 and z 8.4, and the right wall sits at x 14.6.
		for (int row = 0; row < Rows; row++)
		{
			for (int column = 0; column < Columns; column++)
			{
				float x = column * (CellSize + (AddGaps ? .2f : 0));
				float z = row * (CellSize + (AddGaps ? .2f : 0));
				MazeCell cell = GetMazeCell(row, column);
				GameObject tmp;
				tmp = Instantiate(Floor, new Vector3(x, 0, z), Quaternion.Euler(0, 0, 0)) as GameObject; // Floor tile
				tmp.transform.parent = transform;
				if(Roof != null) {
					tmp = Instantiate(Roof, new Vector3(x, 4, z), Quaternion.Euler(0, 0, 0)) as GameObject; // Ceiling
					tmp.transform.parent = transform;
				}

				if (cell.WallRight)
				{
					tmp = Instantiate(Wall, new Vector3(x + CellSize / 2, 0, z), Quaternion.Euler(0, 90, 0)) as GameObject; // Right
					tmp.transform.parent = transform;
				} else {
					// A side with no wall becomes a neighbour, added in the order right, front,
					// left, back. Right is column+1 and front is row+1.
					cell.neighbours.Add(mMazeGenerator.GetMazeCell(row, column+1));
				}
				
				if (cell.WallFront)
				{
					tmp = Instantiate(Wall, new Vector3(x, 0, z + CellSize / 2), Quaternion.Euler(0, 0, 0)) as GameObject; // Front
					tmp.transform.parent = transform;
				} else {
					cell.neighbours.Add(mMazeGenerator.GetMazeCell(row+1, column));
				}
				
				if (cell.WallLeft)
				{
					tmp = Instantiate(Wall, new Vector3(x - CellSize / 2, 0, z), Quaternion.Euler(0, 270, 0)) as GameObject; // Left
					tmp.transform.parent = transform;
				} else {
					cell.neighbours.Add(mMazeGenerator.GetMazeCell(row, column-1));
				}
				
				if (cell.WallBack)
				{
					tmp = Instantiate(Wall, new Vector3(x, 0, z - CellSize / 2), Quaternion.Euler(0, 180, 0)) as GameObject; // Back
					tmp.transform.parent = transform;
				} else {
					cell.neighbours.Add(mMazeGenerator.GetMazeCell(row-1, column));
				}

				//This cell has a loot drop
				if (cell.loot != Loot.Type.None) {
					switch(cell.loot) {
					case Loot.Type.Sword:
						tmp = Instantiate(sword, new Vector3(x, 1, z), Quaternion.identity) as GameObject;
						break;
					case Loot.Type.Shield:
						tmp = Instantiate(shield, new Vector3(x, 1, z), Quaternion.identity) as GameObject;
						break;
					default:
						tmp = Instantiate(coin, new Vector3(x, 1, z), Quaternion.identity) as GameObject;
						break;
					}
					tmp.transform.parent = transform;
				}
			}
		}

		// Create Pillars
		if (Pillar != null)
		{
			// An (Rows+1) by (Columns+1) grid offset back by half a cell puts a pillar on every
			// cell corner, including the outer edge.
			for (int row = 0; row < Rows + 1; row++)
			{
				for (int column = 0; column < Columns + 1; column++)
				{
					float x = column * (CellSize + (AddGaps ? .2f : 0));
					float z = row * (CellSize + (AddGaps ? .2f : 0));
					GameObject tmp = Instantiate(Pillar, new Vector3(x - CellSize / 2, 0, z - CellSize / 2), Quaternion.identity) as GameObject;
					tmp.transform.parent = transform;
				}
			}
		}
	}
}

/// <summary>
/// The generator behaves like a tree generator whose cell choice always returns the top of the
/// range.
/// </summary>
public class RecursiveTreeMazeGenerator : TreeMazeGenerator
{
	public RecursiveTreeMazeGenerator (int row, int column)
		:base(row, column)
	{
	}
	/// <summary>
	/// Always picks the last cell, so the tree is grown recursively
	/// </summary>
	/// <returns>The cell in range.</returns>
	/// <param name="max">Max.</param>
	protected override int  GetCellInRange (int max)
	{
		return max;
	}
}
