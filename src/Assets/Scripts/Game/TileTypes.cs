// animation name suffix: "<CELL_TYPE>_<TILE_TYPE>"
public enum TILE_TYPE
{
	STILL,
	STANCE,
	IDLE,
	ANIMATION1,
	SILHOUETTE,
}

public struct arrangementTileData
{
	public TileScript.CELL_TYPE _type;
	public int _number;
}

public struct AlienCountStruct
{
	public TileScript.CELL_TYPE m_alienType;
	public int m_Amount;
}

public struct alienLockStruct
{
	public TileScript.CELL_TYPE m_cellType;
	public bool m_Unlock;
}

/// <summary>
/// AliensCollection fills one tile per entry of ListOfMaxAliens from m_alienType, m_counter and
/// m_name, and treats an m_counter of 0 as not found yet, which shows the silhouette tile.
/// </summary>
public struct maxAlienEvolutionStruct
{
	public SupremeScript.SUPREME_TYPE m_alienType;
	public string m_name;
	public string m_description;
	public int m_batch;
	public int m_counter;
}
