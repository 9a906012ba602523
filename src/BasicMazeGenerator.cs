/*
 * The grid that every maze generator fills: one MazeCell per cell, made as new MazeCell(column, row)
 * so that a cell's x is its column and its position is where MazeSpawner places it.
 */
public abstract class BasicMazeGenerator
{
	protected int mRows, mColumns;
	MazeCell[,] mCells;

	public BasicMazeGenerator (int rows, int columns)
	{
		mRows = rows;
		mColumns = columns;
		mCells = new MazeCell[rows, columns];
		for (int row = 0; row < rows; row++)
		{
			for (int column = 0; column < columns; column++)
			{
				mCells[row, column] = new MazeCell(column, row);
			}
		}
	}

	public MazeCell GetMazeCell (int row, int column)
	{
		return mCells[row, column];
	}

	public abstract void GenerateMaze ();
}
