/*
 * Drives one maze monster through four states. Searching wanders toward the neighbouring cell it
 * has visited least. Alert follows a shortest cell path to the player, computed when a sound is
 * heard. Hunt chases the player while a neighbour cell has a clear line to them. Attack stops the
 * monster and sends a sound blast whenever the player is within 3 units. Cell-to-cell movement is
 * shared through nextCell: any state that clears it makes the next Update pick a new target. Live
 * monsters sit in a shared static list, and emptying it ends the game with a win.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.Characters.ThirdPerson;

public class Gorgon : MonoBehaviour {
	/// <summary>
	/// Shared by all Gorgons and created by the first one to wake. Die removes entries, and an
	/// empty list triggers GameOver(true).
	/// </summary>
	public static List<Gorgon> all;

	[SerializeField]
	int id = 10;
	[SerializeField]
	float walkSpeed = 30f, alertSpeed = 50f;
	float alertTime = 30f;
	
	ThirdPersonCharacter controller;
	enum State {Searching, Alert, Hunt, Attack};
	State state = State.Searching;

	MazeCell currentCell, prevCell, nextCell;
	bool traveling = false, changedPath = false;
	Stack<MazeCell> currentPath;

	[SerializeField]
	int maxHealth = 0;
	int curHealth = 100;

	Animator anim;

	bool alive = true, attacking = false;

	void Awake() {
		// Only ids below the chosen monster count survive. With NumGorgons 2, ids 0 and 1 stay and
		// id 2 is destroyed before it joins the list.
		if (id >= PlayerPrefs.GetInt("NumGorgons", 1)) {
			Destroy(gameObject);
			return;
		}

		if (all == null) all = new List<Gorgon>();

		all.Add(this);
		controller = GetComponent<ThirdPersonCharacter>();
		curHealth = maxHealth;
		anim = GetComponentInChildren<Animator>();
	}

	void Start() {
		var ms = MazeSpawner.instance;

		//Determine start cell by index, not random
		int col = id == 1 ? 0 : ms.Columns-1;
		// id 1 starts at column 0 and the last row. id 2 starts at row 0 and the last column.
		// Every other id starts at the far corner (Columns-1, Rows-1).
		int row = id == 2 ? 0 : ms.Rows-1;

		currentCell = ms.GetMazeCell(row, col);
		transform.position = currentCell.position + new Vector3(0f, 1f, 0f);
	}

	/// <summary>
	/// Each frame moves at most speed*deltaTime toward nextCell. Once it is within 1 unit, that
	/// cell becomes current and nextCell is cleared, so the active state chooses again.
	/// </summary>
	void MoveTowardsNextCell(float speed) {
		Vector3 targ = Vector3.MoveTowards(transform.position, nextCell.position, Time.deltaTime*speed);
		controller.Move(targ - transform.position, false, false);

		if (Vector3.Distance(transform.position, nextCell.position) < 1f) {
			prevCell = currentCell;
			currentCell = nextCell;
			nextCell = null;

			currentCell.timesVisited = (currentCell.timesVisited+1) % int.MaxValue; //Suppor up to 2,147,483,647 visits per cell, before cycling back to 0
		}
	}

	void Update() {
		if (!alive || attacking) return;

		//Check for player directly in front
		RaycastHit hit;
		// A clear forward ray to the player switches any other state to Hunt and drops the current
		// target cell.
		Physics.Raycast(transform.position, transform.forward, out hit);
		if (hit.collider != null && hit.collider.GetComponent<Player>() && state != State.Hunt) {
			nextCell = null;
			state = State.Hunt;
		}

		//Check to see if the player is right on top of this Gorgon, and attack if so
		if (Vector3.Distance(transform.position, Player.instance.transform.position) < 3f) {
			state = State.Attack;
			nextCell = null;
		}
		//If it was, but something got in the way...
		else if (state == State.Attack) {
			state = State.Searching;
		}

		switch(state) {
			#region Attack
		case State.Attack:
			controller.Move(Vector3.zero, false, false);
			StartCoroutine(Attack());
			break;
			#endregion

			#region Hunt
		case State.Hunt:
			if (nextCell != null) {
				MoveTowardsNextCell(alertSpeed);
			}
			else {
				MazeCell bestNext = null;
				// If several neighbours have a clear ray to the player, the last one in the list
				// wins. With none, the chase gives up and falls back to Searching.
				foreach(MazeCell n in currentCell.neighbours) {
					Physics.Raycast(transform.position, n.position - transform.position, out hit);
					if (hit.collider != null && hit.collider.GetComponent<Player>())
						bestNext = n;
				}

				if (bestNext != null) {
					nextCell = bestNext;
				}
				else {
					state = State.Searching;
				}
			}
			break;
			#endregion

			#region Searching
		case State.Searching:
			if (nextCell != null) {
				MoveTowardsNextCell(walkSpeed);
			}
			else { //When we arrive at the next cell, decide where to go next
				int numNeighbours = currentCell.neighbours.Count;
				if (numNeighbours > 1) {
					// The cell just left is removed so the monster does not turn straight back. It
					// picks the lowest timesVisited, and a tie goes to the earlier entry. Example:
					// visits [2,0,0] picks index 1. Neighbour order is right, front, left, back,
					// as MazeSpawner adds them.
					List<MazeCell> choices = new List<MazeCell>(currentCell.neighbours);
					choices.Remove(prevCell);
					int bestVisit = choices[0].timesVisited;
					int nextIndex = 0;
					for (int i = 1; i < choices.Count;i++) {
						int curVis = choices[i].timesVisited;
						if (curVis < bestVisit) {
							bestVisit = curVis;
							nextIndex = i;
						}
					}

					nextCell = choices[nextIndex];
				}
				else {
					nextCell = currentCell.neighbours[0];
				}
			}
			break;
			#endregion

			#region Alert
		// Alert lasts while alertTime is above zero, popping cells off the path computed in
		// OnInterceptedSound.
		case State.Alert:
			alertTime -= Time.deltaTime;
			if (alertTime <= 0f) {
				state = State.Searching;
			}
			else if (nextCell != null) {
				MoveTowardsNextCell(alertSpeed);
			}
			else {
				if (currentPath != null && currentPath.Count > 0) {
					nextCell = currentPath.Pop();

					//If the next cell ahead is actually the one directly behind us..., then
					//ignore it, and move on
					if (currentPath.Count > 0 && Vector3.Distance(currentPath.Peek().position, transform.position) < Vector3.Distance(nextCell.position, transform.position)) {
						nextCell = currentPath.Pop();
					}
				} else {
					state = State.Searching;
				}
			}
			break;
			#endregion
		}
	}

	public void OnInterceptedSound(float alertLevel) {
		// While hunting, a sound is ignored because the monster already sees the player.
		if (state == State.Hunt || !alive) return; //Don't change course

		//Own sound has just been intercepted
		alertTime = Mathf.Max(alertLevel, alertTime);
		state = State.Alert;
		currentPath = FindPathToPlayer(currentCell, new List<MazeCell>());
		changedPath = true;
	}

	/// <summary>
	/// A depth-first search that copies the visited list per branch. It therefore tries every
	/// simple path from the cell and keeps the one with the fewest cells. It returns null if no
	/// cell within 3 units of the player is reachable. The start cell ends up on top of the stack,
	/// with the cell near the player at the bottom.
	/// </summary>
	public Stack<MazeCell> FindPathToPlayer(MazeCell currentCell, List<MazeCell> visited) {
		//Add current cell to list of visited
		visited.Add(currentCell);

		//If cell close to player, add into current path and return
		if (Vector3.Distance(currentCell.position, Player.instance.transform.position) < 3f) {
			Stack<MazeCell> returnVal = new Stack<MazeCell>();
			returnVal.Push(currentCell);
			return returnVal;
		}

		//Else, iterate through each entrance...
		//Where it is unvisited, recursively call this function
		Stack<MazeCell> currentShortest = null;
		foreach (MazeCell c in currentCell.neighbours) {
			if (!visited.Contains(c)) {
				List<MazeCell> visitedCopy = new List<MazeCell>(visited);
				Stack<MazeCell> stack = FindPathToPlayer(c, visitedCopy);
				if (stack != null) {
					//Return the path array with the lowest number of cells
					if (currentShortest == null || currentShortest.Count > stack.Count) {
						currentShortest = stack;
					}
				}
			}
		}

		//If there were any paths found that reached the player, add this cell, and return it
		if (currentShortest != null) {
			currentShortest.Push(currentCell);
			return currentShortest;
		}

		return null;
	}

	/// <summary>
	/// Health at or below zero calls Die. Die ignores repeat calls, so further hits after death do
	/// nothing.
	/// </summary>
	public void TakeDamage(int dam) {
		curHealth -= dam;
		if (curHealth <= 0)
			Die();
	}

	/// <summary>
	/// The attacking flag makes Update return early for 1 second. Update starts this coroutine
	/// every frame in Attack, so the flag is what limits blasts to one per second.
	/// </summary>
	IEnumerator Attack() {
		attacking = true;
		controller.Move(Player.instance.transform.position - transform.position, false, false);
		StartCoroutine(SoundBlastGenerator.instance.PerformClap(transform.position, SoundBlast.Type.Medusa, false));
		yield return new WaitForSeconds(1f);

		attacking = false;
	}

	/// <summary>
	/// The alive check makes this run once. The emote value 10 is passed to the animator, and the
	/// kill is counted before the list is checked for a win.
	/// </summary>
	public void Die() {
		if (!alive) return;

		anim.SetInteger("emote", 10);
		alive = false;
		Player.instance.killCount++;

		all.Remove(this);

		if (all.Count == 0) {
			PauseMenu.instance.GameOver(true);
		}
	}
}
