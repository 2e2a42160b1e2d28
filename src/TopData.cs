using System.Collections.Generic;

// A player's top as TopManager shows it, filled from C2S's top_data.
public class TopData
{
	public int type;// 1-based: toplist index + 1
	public int hunli;
	public int showType;// 0: the plain top; else the model
	public List<AccessoryData> accessoryDatas = new List<AccessoryData>();

	// The halo in use, 0 when none is
	public int GetHaloType()
	{
		return GetUseType(1);
	}

	// The skin in use, 0 (the default texture) when none is
	public int GetSkinType()
	{
		return GetUseType(2);
	}

	// The pet in use, 0 when none is
	public int GetPetType()
	{
		return GetUseType(3);
	}

	// An accessory type's hundreds give its kind (1xx halo, 2xx skin, 3xx pet) and the rest which
	// one of that kind, 1-based. Gives the one in use, 0 when none of that kind is.
	private int GetUseType(int kind)
	{
		for(int i = 0; i < accessoryDatas.Count; i ++)
		{
			if(accessoryDatas[i].isUse && accessoryDatas[i].type / 100 == kind)
			{
				return accessoryDatas[i].type % 100;
			}
		}
		return 0;
	}
}

// One accessory of a top, as C2S's accessory_data carries it.
public class AccessoryData
{
	public int type;
	public bool isUse;
}
