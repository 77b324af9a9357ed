/*
 * Static helpers for a 6x6 puzzle board centred on the world origin. They convert between cells
 * and world or mouse positions, test bounds, corners and neighbours, apply the bug-tile direction
 * and pair-rotation rules, and place fence pieces. They also load textures, hash and XOR save
 * data, and LogUtil gates Debug.Log behind a flag. Cell y grows downwards while world y grows
 * upwards, and getTilePosAt and the mouse helpers share the same constants, so a tile's centre
 * maps back to its own cell. isMovingBug treats every enum value from BUG_DAY_UP to BUG_DAY_IDLE
 * as a moving bug.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using GlobalDefination;
using CellType = TileScript.CELL_TYPE;

public class Util
{
	// 6x6 board: cell (0,0) top left, x to the right, y downwards; world units
	private const int BOARD_SIZE = 6;
	private const float TILE_SIZE = 46f;
	/// <summary>
	/// With 6 tiles of 46 units, BOARD_LEFT is -138 and BOARD_TOP is 138, so the board spans -138
	/// to 138 on both axes.
	/// </summary>
	private const float BOARD_LEFT = -BOARD_SIZE * TILE_SIZE / 2f;
	private const float BOARD_TOP = BOARD_SIZE * TILE_SIZE / 2f;
	private const int CRYPT_KEY = 0x2F3A5C71;

	// bug pairs turn clockwise round the pair: (first, second) per step.
	// horizontal: first = left bug; vertical: first = lower bug
	private static readonly CellType[] s_horizontalBugCycle = {
		CellType.BUG_DAY_UP, CellType.BUG_DAY_IDLE, CellType.BUG_DAY_IDLE, CellType.BUG_DAY_UP,
		CellType.BUG_DAY_IDLE, CellType.BUG_DAY_RIGHT, CellType.BUG_DAY_IDLE, CellType.BUG_DAY_DOWN,
		CellType.BUG_DAY_DOWN, CellType.BUG_DAY_IDLE, CellType.BUG_DAY_LEFT, CellType.BUG_DAY_IDLE };
	/// <summary>
	/// Each cycle holds six (first, second) pairs at even indices, and getDoubleBugNextDirection
	/// steps from one pair to the next. In every pair exactly one bug is idle.
	/// </summary>
	private static readonly CellType[] s_verticalBugCycle = {
		CellType.BUG_DAY_LEFT, CellType.BUG_DAY_IDLE, CellType.BUG_DAY_IDLE, CellType.BUG_DAY_LEFT,
		CellType.BUG_DAY_IDLE, CellType.BUG_DAY_UP, CellType.BUG_DAY_IDLE, CellType.BUG_DAY_RIGHT,
		CellType.BUG_DAY_RIGHT, CellType.BUG_DAY_IDLE, CellType.BUG_DAY_DOWN, CellType.BUG_DAY_IDLE };

	//---------------------------board positions---------------------------
	public static Vector3 getTilePosAt(int _x, int _y, float _z = 0f)
	{
		// Adding 0.5 gives the tile centre: cell (0,0) lands at (-115, 115) and cell (5,5) at
		// (115, -115).
		return new Vector3(BOARD_LEFT + (_x + 0.5f) * TILE_SIZE, BOARD_TOP - (_y + 0.5f) * TILE_SIZE, _z);
	}

	public static Vector3 getTilePosAt(Pos _pos, float _z)
	{
		return getTilePosAt(_pos.x, _pos.y, _z);
	}

	public static int getTileXByMousePos(float _x)
	{
		// Floor rather than truncation keeps points left of the board negative: x = -140 gives
		// floor(-2/46) = -1, not 0, while x = -115 gives 0.
		return (int)Mathf.Floor((_x - BOARD_LEFT) / TILE_SIZE);
	}

	public static int getTileYByMousePos(float _y)
	{
		// The y axis is flipped, so world y 115 gives floor(23/46) = 0, the top row, and points
		// above the board come out negative.
		return (int)Mathf.Floor((BOARD_TOP - _y) / TILE_SIZE);
	}

	public static int getTileXMagnet(float _x)
	{
		return getTileXByMousePos(_x);
	}

	public static int getTileYMagnet(float _y)
	{
		return getTileYByMousePos(_y);
	}

	public static bool arePosOutOfBox(Pos _pos)
	{
		// Valid indices run from 0 to BOARD_SIZE - 1, which is 5.
		return _pos.x < 0 || _pos.x >= BOARD_SIZE || _pos.y < 0 || _pos.y >= BOARD_SIZE;
	}

	public static bool isPosAtCorner(Pos _pos)
	{
		// Only the four cells (0,0), (0,5), (5,0) and (5,5) qualify.
		return (_pos.x == 0 || _pos.x == BOARD_SIZE - 1) && (_pos.y == 0 || _pos.y == BOARD_SIZE - 1);
	}

	// offsets to the neighbours inside the board: left, right, up, down
	public static Pos[] getAvailableDirectionPos(Pos _pos)
	{
		// Offsets keep the order left, right, up, down, so a corner gets 2, an edge cell 3 and an
		// inner cell 4. For example, (0,0) gives right (1,0) and down (0,1).
		List<Pos> offsets = new List<Pos>();
		Pos[] all = { new Pos(-1, 0), new Pos(1, 0), new Pos(0, -1), new Pos(0, 1) };
		for (int i = 0; i < all.Length; ++i)
		{
			if (!arePosOutOfBox(new Pos(_pos.x + all[i].x, _pos.y + all[i].y)))
			{
				offsets.Add(all[i]);
			}
		}
		return offsets.ToArray();
	}

	public static Direction getDirectionByPos(Pos _offset)
	{
		// x is tested before y, so a diagonal offset such as (1,1) counts as RIGHT and (0,0) gives
		// NONE. Negative y means UP because cell y grows downwards.
		if (_offset.x < 0)
			return Direction.LEFT;
		if (_offset.x > 0)
			return Direction.RIGHT;
		if (_offset.y < 0)
			return Direction.UP;
		if (_offset.y > 0)
			return Direction.DOWN;
		return Direction.NONE;
	}

	//---------------------------bugs---------------------------
	public static Pos getPosWithDirection(Pos _pos, CellType _bugType)
	{
		// Any other type, including BUG_DAY_IDLE, returns the same cell. BUG_DAY_UP at (2,3) gives
		// (2,2).
		switch (_bugType)
		{
		case CellType.BUG_DAY_UP:
			return new Pos(_pos.x, _pos.y - 1);
		case CellType.BUG_DAY_DOWN:
			return new Pos(_pos.x, _pos.y + 1);
		case CellType.BUG_DAY_LEFT:
			return new Pos(_pos.x - 1, _pos.y);
		case CellType.BUG_DAY_RIGHT:
			return new Pos(_pos.x + 1, _pos.y);
		}
		return new Pos(_pos.x, _pos.y);
	}

	public static CellType getNextClockWiseBugTile(CellType _type)
	{
		// Every type other than UP, RIGHT and DOWN, including LEFT, IDLE or a non-bug, gives UP,
		// so LEFT wraps round to UP.
		switch (_type)
		{
		case CellType.BUG_DAY_UP:
			return CellType.BUG_DAY_RIGHT;
		case CellType.BUG_DAY_RIGHT:
			return CellType.BUG_DAY_DOWN;
		case CellType.BUG_DAY_DOWN:
			return CellType.BUG_DAY_LEFT;
		}
		return CellType.BUG_DAY_UP;
	}

	// _firstActive: the first bug points at the tile to freeze, else the second one does
	public static void getDoubleBugNextDirection(CellType _first, CellType _second, TileMoveOrientation _orien,
		out CellType _nextFirst, out CellType _nextSecond, out bool _firstActive)
	{
		CellType[] cycle = (_orien == TileMoveOrientation.VERTICAL) ? s_verticalBugCycle : s_horizontalBugCycle;
		// A pair found in neither cycle leaves next at 0, so the rotation restarts at the cycle's
		// first pair.
		int next = 0;
		for (int i = 0; i < cycle.Length; i += 2)
		{
			if (cycle[i] == _first && cycle[i + 1] == _second)
			{
				// Horizontal (IDLE, DOWN) is found at i = 6, so next is 8 and the result is (DOWN,
				// IDLE). The last pair at i = 10 wraps to 12 % 12 = 0.
				next = (i + 2) % cycle.Length;
				break;
			}
		}
		_nextFirst = cycle[next];
		_nextSecond = cycle[next + 1];
		// Because each pair has exactly one non-idle bug, an idle first bug means the second one
		// points.
		_firstActive = _nextFirst != CellType.BUG_DAY_IDLE;
	}

	// every moving bug counts as one kind
	public static bool areTileTypeSame(CellType _type1, CellType _type2)
	{
		// Moving bugs match whatever their direction or idle state.
		if (isMovingBug(_type1) && isMovingBug(_type2))
			return true;
		// Blank and empty slots never match anything, not even themselves.
		return _type1 == _type2 && _type1 != CellType.BLANK_SLOT && _type1 != CellType.EMPTY_SLOT;
	}

	private static bool isMovingBug(CellType _type)
	{
		return _type >= CellType.BUG_DAY_UP && _type <= CellType.BUG_DAY_IDLE;
	}

	//---------------------------tutorial fences---------------------------
	public static float getHoardingRotationByDirection(Direction _direction)
	{
		// Steps of 90 degrees from RIGHT at 0, matching getWorldDirection, where UP is +y. NONE
		// also gives 0.
		switch (_direction)
		{
		case Direction.UP:
			return 90f;
		case Direction.LEFT:
			return 180f;
		case Direction.DOWN:
			return 270f;
		}
		return 0f;
	}

	// from a tile centre to the middle of a piece _length long that starts at the tile's edge
	public static Vector3 getHoardingTilePaddingByDirection(Direction _direction, float _length)
	{
		// With _length 92 facing RIGHT the offset is 23, so the piece spans -23 to 69 from the
		// centre. It starts at the tile's left edge and reaches one tile past its right edge. A
		// _length of 46 gives no offset.
		return getWorldDirection(_direction) * ((_length - TILE_SIZE) / 2f);
	}

	public static Vector3 getHoardingCoverPaddingByDirection(Direction _direction, float _length)
	{
		return getHoardingTilePaddingByDirection(_direction, _length);
	}

	private static Vector3 getWorldDirection(Direction _direction)
	{
		switch (_direction)
		{
		case Direction.LEFT:
			return new Vector3(-1f, 0f, 0f);
		case Direction.RIGHT:
			return new Vector3(1f, 0f, 0f);
		case Direction.UP:
			return new Vector3(0f, 1f, 0f);
		case Direction.DOWN:
			return new Vector3(0f, -1f, 0f);
		}
		// NONE gives a zero vector, so both padding helpers return no offset.
		return new Vector3(0f, 0f, 0f);
	}

	//---------------------------textures---------------------------
	public static string getTextureUsePath()
	{
		return "Textures/";
	}

	public static Texture2D getTextureByName(string _name)
	{
		// Loads "Textures/<name>" from a Resources folder; the result is null when no texture is
		// found there.
		return Resources.Load(getTextureUsePath() + _name, typeof(Texture2D)) as Texture2D;
	}

	// world units per texture pixel, so one texture pixel covers one screen pixel
	public static float getTextureRatio()
	{
		// The orthographic size is half the visible height. A size of 240 on a 480-pixel-high
		// screen gives 1 world unit per pixel.
		return Camera.main.orthographicSize * 2f / Screen.height;
	}

	//---------------------------save data---------------------------
	public static string getMd5Hash(string _input)
	{
		using (MD5 _md5 = MD5.Create())
		{
			byte[] hash = _md5.ComputeHash(Encoding.UTF8.GetBytes(_input));
			// Removing the dashes leaves 32 lower-case hex characters for the 16-byte hash.
			return BitConverter.ToString(hash).Replace("-", string.Empty).ToLower();
		}
	}

	public static bool verifyMd5Hash(string _input, string _hash)
	{
		// The comparison ignores case, so an upper-case stored hash still verifies.
		return string.Equals(getMd5Hash(_input), _hash, StringComparison.OrdinalIgnoreCase);
	}

	// encryptInt and decryptInt undo each other
	public static int encryptInt(int _value)
	{
		return _value ^ CRYPT_KEY;
	}

	public static int decryptInt(int _value)
	{
		return _value ^ CRYPT_KEY;
	}
}

public class LogUtil
{
	/// <summary>
	/// Off by default, so Log prints nothing until this is set to true.
	/// </summary>
	public static bool m_isDebugOn = false;

	public static void Log(string _msg)
	{
		if (m_isDebugOn)
		{
			Debug.Log(_msg);
		}
	}
}
