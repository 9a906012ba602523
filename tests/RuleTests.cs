/*
 * Checks the rules that the game play rests on, setting the maze and the gorgon directly where a
 * job test could only watch them: maze shape and loot placement, the searching choice, path
 * finding, the clap limit and the shield.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The rules that the jobs rest on.
public class RuleTests : Play {
	[Fact]
	public void TheMazeIsPerfectWithLootInDeadEndsAndTheSameForTheSameSize() {
		StartGame("Clear", 7, 6, 1);
		var cells = Cells();
		var reached = new HashSet<MazeCell> { cells[0] };
		// Grows the reached set one ring at a time. For 42 cells, reaching all of them with
		// neighbour counts summing to 2×41 = 82 means the maze is a tree, connected and without
		// loops.
		for (var edge = new List<MazeCell> { cells[0] }; edge.Count > 0; )
			edge = edge.SelectMany(c => c.neighbours).Where(reached.Add).ToList();
		Assert.Equal(cells.Count, reached.Count);
		Assert.Equal(2 * (cells.Count - 1), cells.Sum(c => c.neighbours.Count));
		Assert.All(cells, c => Assert.All(c.neighbours, n => Assert.Contains(c, n.neighbours)));
		Assert.All(cells, c => Assert.True((c.x > 0 || c.WallLeft) && (c.x < 6 || c.WallRight) && (c.y > 0 || c.WallBack) && (c.y < 5 || c.WallFront)));
		// Loot lies only in dead ends: one sword, one shield and coins in all the others.
		// Restarting must rebuild the same walls and loot for the same size.
		var deadEnds = cells.Where(c => c.neighbours.Count == 1).ToList();
		Assert.All(cells.Except(deadEnds), c => Assert.Equal(Loot.Type.None, c.loot));
		Assert.Single(deadEnds, c => c.loot == Loot.Type.Sword);
		Assert.Single(deadEnds, c => c.loot == Loot.Type.Shield);
		Assert.Equal(deadEnds.Count - 2, deadEnds.Count(c => c.loot == Loot.Type.Coin));
		string Layout() => string.Join(",", Cells().Select(c => (c.WallRight, c.WallFront, c.WallLeft, c.WallBack, c.loot)));
		string layout = Layout();
		Run("key escape", "click Restart");
		Assert.Equal(layout, Layout());
	}

	[Fact]
	public void SearchingTakesTheLeastVisitedNeighbourButNotTheCellJustLeft() {
		StartGame("Clear", 10, 10, 1);
		var gorgon = Gorgon.all[0];
		// Worked case: the cell just left has 0 visits, others[0] has 3 and the rest have 1. The
		// cell with 0 is excluded as prevCell, and among the cells tied at 1 the first, others[1],
		// must be chosen.
		var junction = Cells().First(c => c.neighbours.Count >= 3 && c.x > 1 && c.y > 1);
		var others = junction.neighbours.Skip(1).ToList();
		junction.neighbours[0].timesVisited = 0;
		others.ForEach(c => c.timesVisited = 1);
		others[0].timesVisited = 3;
		gorgon.transform.position = junction.position;
		SetField(gorgon, "currentCell", junction);
		SetField(gorgon, "prevCell", junction.neighbours[0]);
		Run("wait 0.02");
		Assert.Same(others[1], Field(gorgon, "nextCell"));
	}

	[Fact]
	public void FindPathToPlayerGivesTheShortestPathOrNull() {
		StartGame("Clear", 10, 10, 1);
		var gorgon = Gorgon.all[0];
		var start = (MazeCell)Field(gorgon, "currentCell");
		Assert.Equal(ShortestPath(start), gorgon.FindPathToPlayer(start, new List<MazeCell>()));
		var tree = ShortestPath(start);
		var shortcut = tree[tree.Count - 3];
		// Linking start to the third cell from the end shortens the route to start plus those
		// three cells. A player moved to (1000, 0, 1000) must give null.
		start.neighbours.Add(shortcut);
		shortcut.neighbours.Add(start);
		Assert.Equal(new[] { start }.Concat(tree.Skip(tree.Count - 3)), gorgon.FindPathToPlayer(start, new List<MazeCell>()));
		Player.instance.transform.position = new Vector3(1000, 0, 1000);
		Assert.Null(gorgon.FindPathToPlayer(start, new List<MazeCell>()));
	}

	[Fact]
	public void ThePlayerClapsAtMostOnceASecond() {
		StartGame("Dark", 10, 10, 1);
		// A clap 0.5 seconds after the first is ignored, and one a full second after it is heard.
		Run("key e", "wait 0.5", "key e");
		Assert.Single(Blasts("Minor"));
		Run("wait 0.5", "key e");
		Assert.Equal(2, Blasts("Minor").Count);
	}

	[Fact]
	public void TheShieldBlocksOnlyWhileHeld() {
		StartGame("Clear", 2, 5, 1);
		// The first 25 damage lands because no shield has been collected yet, and the second
		// because the shield is not raised. Only the third is blocked, so health falls from 100 to
		// 50.
		Run("hold mouse1");
		Player.instance.TakeDamage(25);
		Run("release mouse1", "hold d", "wait 0.8", "release d");
		Player.instance.TakeDamage(25);
		Run("hold mouse1");
		Player.instance.TakeDamage(25);
		Run("release mouse1");
		Assert.Equal("50", Text("HUD/Health/Value"));
	}
}
