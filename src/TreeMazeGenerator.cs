/*
 * A growing-tree generator. Every wall starts up. A list holds the cells still growing; each step
 * takes the one that GetCellInRange picks and opens the wall toward a random unvisited neighbour, or
 * drops the cell when it has none. The outer walls stay up and every cell is reached by exactly one
 * path. Then loot goes into the dead ends: one Sword, one Shield, and a Coin in every other one.
 * Every choice uses UnityEngine.Random, so a fixed seed gives the same maze and loot.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class TreeMazeGenerator : BasicMazeGenerator
{
	public TreeMazeGenerator (int rows, int columns)
		:base(rows, columns)
	{
	}

	/// <summary>
	/// The index, from 0 to max, of the growing cell to take next.
	/// </summary>
	protected abstract int GetCellInRange (int max);

	public override void GenerateMaze ()
	{
		for (int row = 0; row < mRows; row++)
		{
			for (int column = 0; column < mColumns; column++)
			{
				MazeCell cell = GetMazeCell(row, column);
				cell.WallRight = cell.WallFront = cell.WallLeft = cell.WallBack = true;
			}
		}

		List<MazeCell> growing = new List<MazeCell>();
		MazeCell start = GetMazeCell(Random.Range(0, mRows), Random.Range(0, mColumns));
		start.IsVisited = true;
		growing.Add(start);
		while (growing.Count > 0)
		{
			int index = GetCellInRange(growing.Count - 1);
			MazeCell cell = growing[index];
			List<Direction> open = new List<Direction>();
			if (cell.x + 1 < mColumns && !GetMazeCell(cell.y, cell.x + 1).IsVisited) open.Add(Direction.Right);
			if (cell.y + 1 < mRows && !GetMazeCell(cell.y + 1, cell.x).IsVisited) open.Add(Direction.Front);
			if (cell.x > 0 && !GetMazeCell(cell.y, cell.x - 1).IsVisited) open.Add(Direction.Left);
			if (cell.y > 0 && !GetMazeCell(cell.y - 1, cell.x).IsVisited) open.Add(Direction.Back);
			if (open.Count == 0)
			{
				growing.RemoveAt(index);
				continue;
			}

			MazeCell next;
			switch (open[Random.Range(0, open.Count)])
			{
			case Direction.Right:
				next = GetMazeCell(cell.y, cell.x + 1);
				cell.WallRight = next.WallLeft = false;
				break;
			case Direction.Front:
				next = GetMazeCell(cell.y + 1, cell.x);
				cell.WallFront = next.WallBack = false;
				break;
			case Direction.Left:
				next = GetMazeCell(cell.y, cell.x - 1);
				cell.WallLeft = next.WallRight = false;
				break;
			default:
				next = GetMazeCell(cell.y - 1, cell.x);
				cell.WallBack = next.WallFront = false;
				break;
			}
			// Marked as it joins, so that no other growing cell opens a second way into it.
			next.IsVisited = true;
			growing.Add(next);
		}

		List<MazeCell> deadEnds = new List<MazeCell>();
		for (int row = 0; row < mRows; row++)
		{
			for (int column = 0; column < mColumns; column++)
			{
				MazeCell cell = GetMazeCell(row, column);
				int walls = (cell.WallRight ? 1 : 0) + (cell.WallFront ? 1 : 0) + (cell.WallLeft ? 1 : 0) + (cell.WallBack ? 1 : 0);
				if (walls == 3) deadEnds.Add(cell);
			}
		}
		PlaceLoot(deadEnds, Loot.Type.Sword);
		PlaceLoot(deadEnds, Loot.Type.Shield);
		foreach (MazeCell cell in deadEnds)
		{
			cell.loot = Loot.Type.Coin;
		}
	}

	void PlaceLoot (List<MazeCell> cells, Loot.Type loot)
	{
		int index = Random.Range(0, cells.Count);
		cells[index].loot = loot;
		cells.RemoveAt(index);
	}
}
