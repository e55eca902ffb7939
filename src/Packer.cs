/*
 * Packs rectangles on the x/z plane with a grid that splits into ever finer columns and bands. The
 * outer list holds columns ordered by x, each holding cells ordered by y, and every column shares
 * the same band edges. Occupy splits at a bounds' four edges and marks the cells inside; FindArea
 * then looks for an unmarked run of cells wide and tall enough.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Packer 
{
	List<List<Cell>> grid = new List<List<Cell>>();

	public Packer(Bounds b)
	{
		grid.Add(new List<Cell>());
		grid[0].Add(new Cell(b.min.x, b.min.z, b.max.x-b.min.x, b.max.z-b.min.z));
	}

	public void Occupy(Bounds b)
	{
		SplitX(b.min.x);
		SplitY(b.min.z);
		SplitX(b.max.x);
		SplitY(b.max.z);

		foreach(var row in grid)
		{
			// All cells of a column share its x, so testing the first cell decides the whole
			// column.
			if(row[0].x >= b.min.x)
			if(row[0].x < b.max.x)
			foreach(var cell in row)
			{
				if(cell.y >= b.min.z)
				if(cell.y < b.max.z)
				{
					cell.IsMarked = true;
				}
			}
		}
	}

	/// <summary>
	/// Gives the min corner of the first free run of cells that fits the bounds' x/z size, going
	/// through the bands from the lowest and, in each, the columns from the left.
	/// </summary>
	public bool FindArea(Bounds b, out Vector2 corner)
	{
		for(int y = 0; y < grid[0].Count; y++)
		{
			for(int x = 0; x < grid.Count; x++)
			{
				if(HasRoom(x, y, b.size.x, b.size.z))
				{
					corner = new Vector2(grid[x][y].x, grid[x][y].y);
					return true;
				}
			}
		}
		corner = Vector2.zero;
		return false;
	}

	bool HasRoom(int x, int y, float width, float height)
	{
		float wdth = 0;
		float hght = 0;
		int cx = x;
		while(width > wdth)
		{
			// Gathers columns to the right until their widths cover the request, failing on a
			// marked cell or at the grid's right edge; cx ends one past the last column used.
			if(cx >= grid.Count) return false;
			if(grid[cx][y].IsMarked) return false;
			wdth += grid[cx++][y].width;
		}

		int cy = y;
		while(height > hght)
		{
			if(cy >= grid[x].Count) return false;
			// Each new band is checked across all the columns gathered above.
			for(int cx2 = x; cx2 < cx; cx2++)
			{
				if(grid[cx2][cy].IsMarked) return false;
			}
			hght += grid[x][cy++].height;
		}
		return true;
	}

	void SplitX(float x)
	{
		float ix = grid[0][0].x; //get X values
		if(x < ix) return;
		if(x > grid[grid.Count-1][0].x + grid[grid.Count-1][0].width) return;
		int i = 0;
		// Stops at the first column whose left edge is at or past x, so after the decrement i is
		// the column containing x; an x that lies on an existing edge gives i of -1 or a zero
		// width, and nothing is split.
		while(ix < x && ++i < grid.Count)
		{
			ix = grid[i][0].x;
		}
		i--;
		if(i == -1) return;

		var oldx = grid[i][0].x;
		var newx = x;

		var width1 = newx - oldx;
		var width2 = grid[i][0].width - width1;

		if(width1 == 0) return;
		if(width2 == 0) return;

		// The copy keeps the marks, so a marked column stays marked on both sides of the split.
		var newRow = Copy(grid[i]);

		foreach(var cell in grid[i])
		{
			cell.x = newx;
			cell.width = width2;
		}

		foreach(var cell in newRow)
		{
			cell.x = oldx;
			cell.width = width1;
		}

		// The left half is inserted before the original, keeping columns sorted by x: splitting a
		// 0..10 column at 4 gives 0..4 and then 4..10.
		grid.Insert(i, newRow);
	}

	List<Cell> Copy(List<Cell> list)
	{
		List<Cell> returnValue = new List<Cell>();
		foreach(var item in list)
		{
			returnValue.Add(new Cell(item));
		}
		return returnValue;
	}

	void SplitY(float y)
	{
		float iy = grid[0][0].y; //get Y values
		if(y < iy) return;
		if(y > grid[0][grid[0].Count-1].y + grid[0][grid[0].Count-1].height) return;
		int i = 0;
		while(iy < y && ++i < grid[0].Count)
		{
			iy = grid[0][i].y;
		}
		i--;
		if(i == -1) return;

		var oldy = grid[0][i].y;
		var newy = y;

		var height1 = newy - oldy;
		var height2 = grid[0][i].height - height1;
		if(height1 == 0) return;
		if(height2 == 0) return;

		// Splits the same band in every column, so all columns keep identical band edges.
		foreach(var row in grid)
		{
			Cell newCell = new Cell(row[i]);
			row[i].y = newy;
			row[i].height = height2;
			newCell.y = oldy;
			newCell.height = height1;
			row.Insert(i, newCell);
		}
	}

	public override string ToString()
	{
		string s = grid.Count + " x " + grid[0].Count;
		foreach(var row in grid)
		{
			foreach(var cell in row)
			{
				s+= "\n\t" + cell;
			}
			s+= "\n#";
		}
		return s;
	}

	public class Cell
	{
		public float x, y;
		public float width, height;
		bool isMarked;

		public Cell(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
			isMarked = false;
		}

		public Cell(Cell copyFrom)
		{
			x = copyFrom.x;
			y = copyFrom.y;
			width = copyFrom.width;
			height = copyFrom.height;
			isMarked = copyFrom.isMarked;
		}

		public bool IsMarked
		{
			get { return isMarked; }
			set { isMarked = value; }
		}

		public override string ToString ()
		{
			return x + ", " + y + "," + width + ", " + height;
		}
	}
}
