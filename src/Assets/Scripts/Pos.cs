// A board cell; new Pos() is "no cell" (-1, -1).
public class Pos
{
	public int x;
	public int y;

	public Pos() : this(-1, -1)
	{
	}

	public Pos(int _x, int _y)
	{
		x = _x;
		y = _y;
	}

	public bool isTheSame(int _x, int _y)
	{
		return x == _x && y == _y;
	}

	public bool isTheSame(Pos _pos)
	{
		return isTheSame(_pos.x, _pos.y);
	}
}
