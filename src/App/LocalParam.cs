/*
 * Plain data rows derived from LocalParamBase, with public fields and no logic. They cover help
 * entries (a title and a prefab name), quest drop entries, per-quest score factors, sphere board
 * growth entries, and a board of nine ROW values.
 */
namespace App
{
public class help_list : LocalParamBase
{
	public string title;
	public string prefab_name;
}

public class quest_drop_info : LocalParamBase
{
	public int id;
	public string dropList;
	public int rank;
	public int rate;
	public int category;
	public int item_id;
	public int count;
	public int viewOrder;
}
/// <summary>
/// Identified by map, part and quest IDs plus an int isHard, and carries eight separate double
/// score factors.
/// </summary>
public class quest_score_factor_info : LocalParamBase
{
	public int mapId;
	public int partId;
	public int questId;
	public int isHard;
	public double scoreFactor1;
	public double scoreFactor2;
	public double scoreFactor3;
	public double scoreFactor4;
	public double scoreFactor5;
	public double scoreFactor6;
	public double scoreFactor7;
	public double scoreFactor8;
}
public class sphere_board_growth_info : LocalParamBase
{
	public int id;
	public int sphereId;
	public int sphereInsId;
	public int growthType;
	public int growthNum;
}
public class SphereBoardParam : LocalParamBase
{
	public int ROW1;
	public int ROW2;
	public int ROW3;
	public int ROW4;
	public int ROW5;
	public int ROW6;
	public int ROW7;
	public int ROW8;
	public int ROW9;
}


}
